/*
 * Applies a downloaded update. Non-SQL entries are copied from TempUpdate over the matching paths
 * in the application directory. SQL entries are read from TempUpdate and run against the database
 * inside a transaction. UpdateFile works through the list in order and returns false at the first
 * SQL failure or on any exception. Files copied before that point stay in place.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// 更新操作
    /// </summary>
    public class UpdateOperate
    {
        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="fileInfo"></param>
        public static bool UpdateFile(List<UpdateFileInfo> fileInfo)
        {
            try
            {
                foreach (var item in fileInfo)
                {
                    if (!item.IsSQLFile)
                    {
                        string sour = ResolveInside(Path.Combine(ConfigHelper._baseDirectory, ConstClass.TEMP_FOLDERNAME), item.Name);
                        string desta = ResolveInside(ConfigHelper._baseDirectory, item.Name);

                        // Names may include subfolders, so the target directory is created before
                        // copying.
                        var directory = Path.GetDirectoryName(desta);

                        if (!Directory.Exists(directory))
                        {
                            DirectoryInfo dir = Directory.CreateDirectory(directory);
                            dir.Attributes = FileAttributes.Normal;
                        }
                        // With overwrite set to true, the existing file is replaced. A missing
                        // source file in TempUpdate throws, which the catch turns into false.
                        File.Copy(sour, desta, true);
                    }
                    else
                    {
                        // For example, with entries [a.dll, s.sql, b.dll], if s.sql fails, the
                        // method returns false after a.dll is copied and before b.dll is touched.
                        if (!UpdateSql(item))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新SQL
        /// </summary>
        /// <param name="sqlFileInfo"></param>
        static bool UpdateSql(UpdateFileInfo sqlFileInfo)
        {
            string strSqlText = string.Empty;
            // conn.Open sits outside the try, so a connection failure escapes UpdateSql and
            // reaches UpdateFile's catch, which returns false.
            using (SqlConnection conn=new SqlConnection(ConfigHelper.SQL_CONTEXT))
            {
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction();
                SqlCommand cmd = new SqlCommand() { Connection = conn, Transaction = trans };
                try
                {
                    using (StreamReader sr = File.OpenText(ResolveInside(Path.Combine(ConfigHelper._baseDirectory, ConstClass.TEMP_FOLDERNAME), sqlFileInfo.Name)))
                    {
                        strSqlText = sr.ReadToEnd();

                    }
                    // The whole script is sent as one command. Any failure, including a failure to
                    // read the file, rolls back what the transaction has done so far.
                    cmd.CommandText = strSqlText;
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                    return true;

                }
                catch
                {
                    trans.Rollback();
                    return false;
                }

            }
            
        }

        /// <summary>
        /// 将相对文件名解析为指定目录下的完整路径
        /// </summary>
        private static string ResolveInside(string baseDirectory, string relativePath)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(root, relativePath));
            // The comparison ignores case to match Windows paths. A name that escapes the base
            // throws IOException, which UpdateFile also reports as false.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("文件路径超出了应用程序目录: " + relativePath);
            }
            return fullPath;
        }

    }
}
