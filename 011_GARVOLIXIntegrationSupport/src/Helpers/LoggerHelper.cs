/*
 * Writes integration documents, or any other reference-typed object, to the debug log as indented
 * XML. It also logs session messages, errors and method timings. Every public WriteLog first
 * checks the node's InterationServer_IsLogger flag and returns when it is off, so serialization
 * only happens while logging is enabled. The document overloads also skip null input.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.IntegrationSupport.Helpers
{
    public class LoggerHelper
    {
        #region Fields

        /// <summary>
        /// With no XML declaration and indented output, each log entry holds just the element tree.
        /// </summary>
        readonly XmlWriterSettings _xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };

        /// <summary>
        /// Shared by all instances. It is keyed by the declared type and the runtime type, because
        /// each serializer is built for the declared type with the runtime type listed as an extra
        /// type.
        /// </summary>
        static readonly ConcurrentDictionary<Tuple<Type, Type>, XmlSerializer> _serializers = new ConcurrentDictionary<Tuple<Type, Type>, XmlSerializer>();

        #endregion Fields

        #region Methods
        string Serialize<T>(T value) where T : class
        {
            if (value == null)
            {
                return null;
            }
            // Example: a subclass passed through WriteLog(DocumentInBase) gets the key
            // (DocumentInBase, subclass) and is written under the base type's root element. The
            // same object passed through WriteLog<T> with T as the subclass gets its own
            // (subclass, subclass) entry.
            var serializer = _serializers.GetOrAdd(Tuple.Create(typeof(T), value.GetType()), key => new XmlSerializer(key.Item1, new[] { key.Item2 }));
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter, _xmlWriterSettings))
                {
                    serializer.Serialize(xmlWriter, value);
                }
                return stringWriter.ToString();
            }
        }

        public void WriteLog(DocumentInBase documentInBase)
        {
            if (documentInBase == null)
            {
                return;
            }

            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }
            var request = Serialize(documentInBase);
            Logger.Debug(request);
        }

        public void WriteLog(DocumentOutBase documentOutBase)
        {
            if (documentOutBase == null)
            {
                return;
            }

            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }

            var request = Serialize(documentOutBase);
            Logger.Debug(request);
        }

        /// <summary>
        /// An argument whose static type is a subclass of DocumentInBase or DocumentOutBase binds
        /// here rather than to the overloads above, since T becomes that exact type.
        /// </summary>
        public void WriteLog<T>(T videoFileStreamingIn) where T : class
        {
            if (videoFileStreamingIn == null)
            {
                return;
            }

            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }

            var request = Serialize(videoFileStreamingIn);
            Logger.Debug(request);
        }

        public void WriteLog(Guid sessionGuid, string message, params object[] pars)
        {
            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }
            // The inner Format applies pars to message first; the result then fills the resource
            // template together with the session guid.
            Logger.Debug(string.Format(Resource.WriteLogSessionMessageError, sessionGuid, string.Format(message, pars)));
        }

        public void WriteLog(string methodName, Guid sessionGuid, string error, string stackTrace)
        {
            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }
            Logger.Debug(Resource.WebMethodError, methodName, sessionGuid, error, stackTrace);
        }

        public void WriteLog(string methodName, Guid sessionGuid, TimeSpan time)
        {
            if (!ServerNodeParameters.Instance.InterationServer_IsLogger)
            {
                return;
            }
            Logger.Debug(Resource.WebMethodExecuteTime, methodName, sessionGuid, time);
        }

        #endregion
    }
}
