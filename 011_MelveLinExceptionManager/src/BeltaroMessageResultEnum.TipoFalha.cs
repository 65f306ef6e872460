namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Status of a BeltaroException by the kind of failure.
    /// </summary>
    public enum BeltaroMessageResultEnum
    {
        // codes made out: no file shows them; set to the database's values (the sibling modules give the same
        // "table in use or FK" message status 412)
        DBRestrictError = 412
    }
}
