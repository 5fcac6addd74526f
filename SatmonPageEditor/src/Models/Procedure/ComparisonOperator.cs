/*
 * Comparison operators for procedure models, including BETWEEN and NONE.
 */
namespace SatmonPageEditor.Models.Procedure {
    public enum ComparisonOperator {
            EQ,
            GT,
            LT,
            GE,
            LE,
            NE,
            BETWEEN,
            NONE
        };
}
