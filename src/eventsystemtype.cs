/// <summary>
/// Event kinds with int backing, spaced by ten from 0 to 90.
/// </summary>
public enum EventSystemType : int
{
    EVENT_SMALL = 0,
    EVENT_BIG = 10,
    EVENT_SPECIAL = 20,
    EVENT_OPTIONAL_AREA = 30,
    EVENT_OPTIONAL_AREA_02 = 40,
    EVENT_INSTANT_HORDE = 50,
    EVENT_CORRUPTED_SMALL = 60,
    EVENT_CORRUPTED_MED = 70,
    EVENT_CORRUPTED_BIG = 80,
    EVENT_MICRO = 90,
};
