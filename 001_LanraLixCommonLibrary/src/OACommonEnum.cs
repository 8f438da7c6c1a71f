namespace LanraLix.CommonLibrary.OACommonEnum
{
    /// <summary>
    /// Unit of a duration code; GetDurationString turns each into its unit letter.
    /// </summary>
    public enum DurationType
    {
        Minute,
        Hour,
        Day,
        Week
    }

    /// <summary>
    /// Reservation states a command can act on (ReservationCommandItem.States).
    /// </summary>
    public enum ReservationStates
    {
    }

    /// <summary>
    /// Object type a reservation command deals with (ReservationCommandItem.ReservationType).
    /// </summary>
    public enum DealObjects
    {
    }

    /// <summary>
    /// Where a management command is offered (ManagementCommandItem.Place).
    /// </summary>
    public enum CommandPlace
    {
    }

    /// <summary>
    /// Kind of record that a lock belongs to (LockIDInfo.Type).
    /// </summary>
    public enum InventoryType
    {
    }
}
