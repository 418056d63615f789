/*
 * Declares a callback type that takes a single word field name.
 */
namespace FileVerification.CustomTemplate.Views
{
    public delegate void AfterDeleteField(string wordFieldName);
}
