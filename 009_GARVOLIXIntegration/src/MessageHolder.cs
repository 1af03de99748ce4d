/*
 * Holds response texts in one shared instance, keyed first by an enum code and then by a type.
 * Success texts are stored under MessageOk with the response type, so each response type has its
 * own text. Error texts use typeof(object) as the second key. GetMessage(int) turns a numeric code
 * into MessageError through Enum.Parse on its decimal string, so 101 becomes the MessageError
 * value 101.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Generics;

namespace GARVOLIX.Integration
{
    public class MessageHolder : GenericComplexHolder<Enum, Type, string>
    {
        public static readonly MessageHolder Instance = new MessageHolder();
        public IEnumerable<KeyValuePair<Enum, Dictionary<Type, string>>> EnumerableCollection { get { return _collection; } }

        private MessageHolder()
            : base(false)
        {
        }

        public void Clear()
        {
            _collection.Clear();            
        }

        public void AddMessage(Type type, string message)
        {
            SetValue(MessageEnum.MessageError.MessageOk, type, message);
        }

        public void AddMessage(Enum code, string message)
        {
            SetValue(code, typeof(object), message);
        }

        public string GetMessage(Enum code)
        {
            return GetValue(code, typeof(object));
        }
        public string GetMessage(int code)
        {
            return GetValue(((MessageEnum.MessageError)Enum.Parse(typeof(MessageEnum.MessageError), code.ToString())), typeof(object));
        }
        public string GetMessage(Type type)
        {
            return GetValue(MessageEnum.MessageError.MessageOk, type);
        }
    }
}
