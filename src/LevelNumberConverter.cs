/*
 * Writes a level number as Chinese numerals for titles and level buttons: 7 is 七, 10 is 十, 16
 * is 十六 and 36 is 三十六.
 */
public class LevelNumberConverter
{
    private static readonly string digits = "零一二三四五六七八九";

    public static string intToString(int levelNo)
    {
        if (levelNo < 10)
        {
            return digits[levelNo].ToString();
        }
        int tens = levelNo / 10;
        int ones = levelNo % 10;
        string text = (tens == 1 ? "" : digits[tens].ToString()) + "十";
        return ones == 0 ? text : text + digits[ones];
    }
}
