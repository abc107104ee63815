public enum WeatherTypes
{
    NIGHT,
    MORNING,
    DAY,
    EVENING
}
