/*
 * Frames retranslator commands as UTF-8 text between <RetranslatorCommand> and
 * </RetranslatorCommand> tags, and reads them back from a byte buffer. ToBytes builds a frame.
 * ToRetranslatorCommand calls FindCommands, which uses FindPosition to locate each prefix and the
 * postfix after it, CopyTo to cut out the body, and ToCommand to parse that body as an enum name.
 * Both directions share the cached tag bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using Encoding = System.Text.Encoding;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers
{ 
    public static class CommandHelper
    {
        private static readonly Encoding Encoding = Encoding.UTF8;
        private static byte[] _prefixBytes = null;
        private static byte[] _postfixBytes = null;

        /// <summary>
        /// The command's ToString text, normally its enum name, becomes the frame body between the
        /// two tags.
        /// </summary>
        public static byte[] ToBytes(this RetranslatorCommand command)
        {
            var str = command.ToString();
            var commandBytes = Encoding.GetBytes(str);
            return GetPrefixBytes()
                .Concat(commandBytes)
                .Concat(GetPostfixBytes())
                .ToArray();
        }
        /// <summary>
        /// Returns the last complete frame in the buffer and its offset, which is the index of its
        /// first prefix byte; any earlier frames are dropped. With no complete frame it returns
        /// Unknown and -1. A frame whose body is not a valid name also gives Unknown, but with a
        /// real offset.
        /// </summary>
        public static RetranslatorCommand ToRetranslatorCommand(this byte[] command, out int position)
        {
            IEnumerable<int> positions;
            var exist = FindCommands(command, out positions);

            if (exist.Any())
            {
                position = positions.Last();
                return exist.Last();
            }
            position = -1;
            return RetranslatorCommand.Unknown;
        }

        /// <summary>
        /// The tag bytes are encoded on first use and then reused.
        /// </summary>
        private static byte[] GetPrefixBytes()
        {
            return _prefixBytes ??
                   (_prefixBytes = Encoding.GetBytes("<RetranslatorCommand>"));
        }

        private static byte[] GetPostfixBytes()
        {
            return _postfixBytes ??
                   (_postfixBytes = Encoding.GetBytes("</RetranslatorCommand>"));
        }

        private static IEnumerable<RetranslatorCommand> FindCommands(this byte[] source, out IEnumerable<int> cmdPositions)
        {
            var commands = new List<RetranslatorCommand>();
            var positionCommands = new List<int>();
            cmdPositions = positionCommands;
            var prefix = GetPrefixBytes();
            var postfix = GetPostfixBytes();
            int pos;
            int start = 0;
            int end = 0;
            // Each pass starts the next prefix search one byte past the last byte of the previous
            // prefix, not past its postfix. If a prefix has no postfix after it, scanning stops
            // and earlier finds are kept.
            for (; FindPosition(source, prefix, out pos, start); start = pos + 1)
            {
                int end2;
                if (!FindPosition(source, postfix, out end2, pos + 1))
                    break;
                start = pos;
                end = end2;
                // Trace with a 21-byte prefix, a 4-byte body and a 22-byte postfix at offset 0:
                // pos is 20, end2 is 46 and start2 is 0. The first copy is 47 bytes and ends in an
                // unfilled zero; the second copy is 5 bytes, the body followed by a zero.
                int start2 = pos - (prefix.Length-1);
                var end1 = end2;
                var arr = source.CopyTo(start2, end1);
                var arr2 = arr.CopyTo(prefix.Length, arr.Length-postfix.Length);

                var command = arr2.ToCommand();
                commands.Add(command);
                positionCommands.Add(start2);
            }
            return commands;
        }

        /// <summary>
        /// Naive byte search from positionStart. On success, position is the index of the match's
        /// last byte: searching "ab" in "xab" gives 2. Any exception returns false with position 0.
        /// </summary>
        private static bool FindPosition(this byte[] source, byte[] sequence, out int position, int positionStart = 0 )
        {
            try
            {
                int count = 0;
                position = positionStart;

                while (position < source.Length)
                {
                    var item = source[position];
                    if (item == sequence[count])
                    {
                        if (count == sequence.Length - 1)
                        {
                            return true;
                        }
                        count++;
                    }
                    else
                    {
                        // Steps back by the matched count, so the increment below resumes one byte
                        // after the failed partial match began: "aab" in "aaab" is found with
                        // position 3.
                        if (count != 0)
                        {
                            position -= count;
                            count = 0;
                        }
                    }
                    position++;
                }

                return false;
            }
            catch (Exception)
            {
                position = 0;
                return false;
            }
        }

        /// <summary>
        /// Copies source[start..end-1] into an array one byte longer than that range, so the last
        /// slot stays zero. With start equal to end, the result is a single zero byte.
        /// </summary>
        private static byte[] CopyTo(this byte[] source, int start, int end)
        {
            if(start<0)
                throw new ArgumentException("start must be greater 0");
            if (start > end)
                throw new ArgumentException("end must be greater start");

            var dest = new byte[end - start + 1];
            var i = 0;
            for (var j = start; j < end; j++)
            {
                dest.SetValue(source[j], i);
                i++;
            }
            return dest;
        }

        private static RetranslatorCommand ToCommand(this byte[] command)
        {
            // Removes every zero byte, including the trailing slot that CopyTo leaves unfilled,
            // before decoding.
            var array = command.Where(b => b != 0).ToArray();
            var str = Encoding.GetString(array);
            RetranslatorCommand result;
            try
            {
                // Any parse failure becomes Unknown instead of propagating.
                result = ((RetranslatorCommand)Enum.Parse(typeof(RetranslatorCommand), str));
            }
            catch (Exception)
            {
                result = RetranslatorCommand.Unknown;
            }
            return result;
        }
    }
}
