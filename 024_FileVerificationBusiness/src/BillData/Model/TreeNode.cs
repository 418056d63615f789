/*
 * Describes one node of a recursive tree that carries an id, display and path text, and child
 * nodes, with search path and count fields alongside.
 */
using System.Collections.Generic;

namespace FileVerification.Business.BillData.Model
{
    public class TreeNode
    {
        public int id { get; set; }
        public string nodevalue { get; set; }
        public string suffix { get; set; }
        public string state { get; set; }
        public string text { get; set; }
        public string path { get; set; }

        /// <summary>
        /// Nothing here initializes the list, so it stays null until assigned.
        /// </summary>
        public List<TreeNode> nodes { get; set; }

        public string searchpath { get; set; }
        public int searchcount { get; set; }

    }
}
