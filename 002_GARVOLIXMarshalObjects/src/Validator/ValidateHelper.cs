/*
 * Static wrappers that test a string against regular expressions stored in ResourceValidate. Each
 * call reads its pattern from the resource and runs Regex.IsMatch, returning whether any match
 * exists.
 */
using System.Text.RegularExpressions;

namespace GARVOLIX.MarshalObjects.Validator
{
    public class ValidateHelper
    {
        /// <summary>
        /// Проверка строки, по регулярному выражению
        /// содержит недопустимые символы
        /// </summary>
        /// <param name="str">Исходная строка</param>
        /// <returns>true - если строка содержит запрещенные символы</returns>
        public static bool IsMatchInvalidSymbols(string str)
        {
            string pattern = ResourceValidate.PatternInvalidSymbols;

            // IsMatch succeeds on a match anywhere in the string unless the resource pattern is
            // anchored, and a null str throws ArgumentNullException.
            return Regex.IsMatch(str, pattern);
        }

        /// <summary>
        /// Проверка строки, по регулярному выражению
        /// Строка должна содержать хотя бы один символ из алфавита или из чисел от 0 до 9
        /// </summary>
        /// <param name="str">Исходная строка</param>
        /// <returns>false - строка не удовлетворяет условию</returns>
        public static bool IsMatchAtLeastOneLetterOrNumber(string str)
        {
            string pattern = ResourceValidate.PatternAtLeastOneLetterOrNumber;

            return Regex.IsMatch(str, pattern);
        }

        public static bool IsMatchIp(string str)
        {
            // As in the methods above, the result depends entirely on the PatternIp resource text;
            // the address itself is not parsed here.
            var pattern = ResourceValidate.PatternIp;

            return Regex.IsMatch(str, pattern);
        }

        public static bool IsMatchPort(string str)
        {
            var pattern = ResourceValidate.PatternPort;

            return Regex.IsMatch(str, pattern);
        }
    }
}
