namespace TerminalService.Classes
{
    public static class StringHelper
    {
        /// <summary>
        /// returns the characters of the text in reverse order
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ReverseString(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
