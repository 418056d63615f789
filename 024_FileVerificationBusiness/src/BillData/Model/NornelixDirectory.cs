/*
 * Represents a directory as a recursive tree node with its own path, its subdirectories and the
 * paths of its files.
 */
using System.Collections.Generic;

namespace FileVerification.Business.BillData.Model
{
    public class NornelixDirectory
    {
        public string filePath;
        public List<NornelixDirectory> directorys;
        public List<string> filePaths;

        /// <summary>
        /// Both lists start empty, never null.
        /// </summary>
        public NornelixDirectory()
        {
            this.directorys = new List<NornelixDirectory>();
            this.filePaths = new List<string>();
        }
    }
}
