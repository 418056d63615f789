/*
 * Contract for a rich-text field editor view that saves its document and reports whether the Word
 * content changed.
 */
namespace FileVerification.CustomTemplate.IView
{
	public interface IRichTextFieldEditView
	{
		void SaveDocument();
		bool IsWordContentChanged();
	}
}
