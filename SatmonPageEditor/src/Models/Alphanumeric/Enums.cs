/*
 * Enums for alphanumeric items: text alignment, whether the default value is Raw or EU, and the
 * display format for a value.
 */
namespace SatmonPageEditor.Models.Alphanumeric {
    public enum Alignment {
        Default,
        Left,
        Center,
        Right
    }

    public enum DefaultValue {
        Raw,
        EU
    }

    public enum DisplayFormat {
        Default,
        Float,
        Exponential,
        String,
        Hex,
        Dec,
        Time,
        Octal,
        Binary,
        OnOff,
        YesNo,
        TrueFalse,
        EnabledDisabled,
        General
    }
}
