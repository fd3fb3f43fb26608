/// <summary>
/// Notification ids; achievement notifications use 1000 + the mission value, so these stay below 1000.
/// </summary>
public enum NotificationType
{
    None = 0,
    Activity21hour = 1,
    Invite30Friends = 2,
    Invite50Friends = 3,
    Rateus = 4,
    RestoreLifes = 5,
    New25Levels = 6,
    ClosestAchievement = 7,
    CompletedAchievement = 8,
    DailyVideo = 9,
    Inactivity1hour = 10,
    Inactivity3hours = 11,
    Inactivity1week = 12,
    GatesOpened = 13,
    Sales12hours2Days = 14,
    Sales12hours5Days = 15,
    Sales12hours7Days = 16,
    Sales2Days = 17,
    Sales5Days = 18,
    Sales7Days = 19,
    /// <summary>
    /// The discount notifications are sent under the Sales ids and opened under the Discount names.
    /// </summary>
    Discount2Days = Sales2Days,
    Discount5Days = Sales5Days,
    Discount7Days = Sales7Days,
    StarAchievement = 20
}
