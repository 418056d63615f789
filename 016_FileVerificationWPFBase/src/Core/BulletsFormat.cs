/*
 * Holds bullet and numbered-list settings as plain settable properties with no logic, validation
 * or defaults of its own, so callers can fill or read them in any order.
 */
namespace FileVerification.WPFBase.Core
{
public class BulletsFormat
  {
    public char BulletCharacter { get; set; }

    public int BulletSize { get; set; }

    public char CharAfterNumber { get; set; }

    public char CharBeforeNumber { get; set; }

    public int FirstNumber { get; set; }

    public string FontName { get; set; }

    public int HangingIndent { get; set; }

    public int LeftIndent { get; set; }

    public int Level { get; set; }

    public int NumberFormat { get; set; }

    public bool RestartNumbering { get; set; }

    /// <summary>
    /// The string properties, including FontName, start as null rather than empty until assigned.
    /// </summary>
    public string TextAfterNumber { get; set; }

    public string TextBeforeNumber { get; set; }

    public int ListType { get; set; }

    public int FormatCharacter { get; set; }
  }
}
