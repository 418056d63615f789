/*
 * Holds a project's identifier, name and temporary path as settable string properties.
 */
namespace FileVerification.Business.BillData.Model.Project
{
    public class BaseProject
    {
        public string ProjectID { get; set; }
        public string ProjectName { get; set; }
        public string ProjectTempPath { get; set; }  
    }
}
