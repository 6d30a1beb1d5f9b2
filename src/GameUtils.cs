/*
 * Formats integers for display with fixed custom patterns under the invariant culture, so the
 * output is the same whatever the device locale.
 */
using System.Globalization;

public static class GameUtils
{
    public static string FormatScore(int scoreValue)
    {
        // The spaces are literal group separators, so 1234567 gives "1 234 567".
        return scoreValue.ToString("### ### ##0", CultureInfo.InvariantCulture);
    }
    public static string FormatPrice(int price)
    {
        return price.ToString("# ### ##0", CultureInfo.InvariantCulture);
    }
    public static string FormatRewardCoins(int coinsAmount)
    {
        return coinsAmount.ToString("# ### ##0", CultureInfo.InvariantCulture);
    }
    public static string FormatBonusCount(int bonusCounter)
    {
        return bonusCounter.ToString("#0", CultureInfo.InvariantCulture);
    }
    public static string FormatCounter(int counterValue)
    {
        return counterValue.ToString("### ##0", CultureInfo.InvariantCulture);
    }
}
