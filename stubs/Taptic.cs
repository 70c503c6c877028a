// Stand-in for Taptic, the phone's haptics: there is no device here, so it only counts the light taps.
public static class Taptic
{
    public static int lightTaps;
    public static void Light() => lightTaps++;
}
