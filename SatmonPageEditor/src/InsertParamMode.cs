/*
 * Lists the ways a parameter can be inserted: one field alone, or combinations whose member names
 * spell out the fields in order.
 */
namespace SatmonPageEditor {
    public enum InsertParamMode {
        Parameter,
        ParameterName,
        Description,
        Unit,
        ParameterNameParameter,
        ParameterNameDescriptionParameter,
        ParameterNameDescriptionParameterUnit,
        ParameterNameDescriptionUnitParameter,
        ParameterNameParameterUnitDescription,
        StateIndicator,
        ParameterNameStateIndicator,
    }
}
