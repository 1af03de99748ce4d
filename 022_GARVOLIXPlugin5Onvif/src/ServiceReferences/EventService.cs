/*
 * Declares the two WCF contracts used to receive ONVIF events by polling.
 * EventPortTypeClient.CreatePullPointSubscription sends an optional filter, an initial termination
 * time and a policy, and returns an endpoint reference whose Address holds the new subscription's
 * address. PullPointSubscriptionClient polls a subscription endpoint with PullMessages and
 * receives batches of NotificationMessageHolderType. Both clients follow one pattern: an explicit
 * implementation forwards the message class to the channel, and a public overload packs arguments
 * into the request and unpacks the response into its return value and out parameters.
 * XmlAnyElement members carry extension content as raw XmlElements.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;

// WCF clients for the ONVIF event service (event.wsdl): the event port that creates a pull point
// and the pull point subscription that is polled for messages. Only the operations and schema types
// the plug-in calls are declared; names and namespaces follow the ONVIF WSDL and WS-BaseNotification.
namespace GARVOLIX.Plugin5.EventService
{
    /// <summary>
    /// Namespaces shared by the contracts and the message classes: the ONVIF events namespace,
    /// WS-BaseNotification and WS-Addressing.
    /// </summary>
    internal static class EventNamespaces
    {
        public const string Events = "http://www.onvif.org/ver10/events/wsdl";
        public const string BaseNotification = "http://docs.oasis-open.org/wsn/b-2";
        public const string Addressing = "http://www.w3.org/2005/08/addressing";
    }

    #region Event port

    /// <summary>
    /// The service contract namespace matches the Events constant that every message wrapper below
    /// uses.
    /// </summary>
    [ServiceContract(Namespace = EventNamespaces.Events, ConfigurationName = "GARVOLIX.Plugin5.EventService.EventPortType")]
    public interface EventPortType
    {
        /// <summary>
        /// ReplyAction * accepts the reply whatever its action header, and SupportFaults lets
        /// XmlSerializer read SOAP faults too.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CreatePullPointSubscriptionResponse CreatePullPointSubscription(CreatePullPointSubscriptionRequest request);
    }

    [MessageContract(WrapperName = "CreatePullPointSubscription", WrapperNamespace = EventNamespaces.Events, IsWrapped = true)]
    public partial class CreatePullPointSubscriptionRequest
    {
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 0)]
        public FilterType Filter;

        /// <summary>
        /// IsNullable makes a null value go out as an element marked xsi:nil instead of being left
        /// out.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 1)]
        [XmlElement(IsNullable = true)]
        public string InitialTerminationTime;

        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 2)]
        public CreatePullPointSubscriptionSubscriptionPolicy SubscriptionPolicy;

        /// <summary>
        /// Any extra child elements of the request, written after the three named members.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 3)]
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    [MessageContract(WrapperName = "CreatePullPointSubscriptionResponse", WrapperNamespace = EventNamespaces.Events, IsWrapped = true)]
    public partial class CreatePullPointSubscriptionResponse
    {
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 0)]
        public EndpointReferenceType SubscriptionReference;

        /// <summary>
        /// CurrentTime and TerminationTime are matched in the WS-BaseNotification namespace, while
        /// the rest of this body uses the events namespace.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.BaseNotification, Order = 1)]
        [XmlElement(Namespace = EventNamespaces.BaseNotification)]
        public System.DateTime CurrentTime;

        /// <summary>
        /// Nullable, so a nil or absent element gives null instead of a default time.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.BaseNotification, Order = 2)]
        [XmlElement(Namespace = EventNamespaces.BaseNotification, IsNullable = true)]
        public System.DateTime? TerminationTime;

        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 3)]
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    public partial class EventPortTypeClient : ClientBase<EventPortType>, EventPortType
    {
        public EventPortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        CreatePullPointSubscriptionResponse EventPortType.CreatePullPointSubscription(CreatePullPointSubscriptionRequest request)
        {
            return Channel.CreatePullPointSubscription(request);
        }

        /// <summary>
        /// Returns the subscription reference; the device's current time and the termination time
        /// come back through the out parameters.
        /// </summary>
        public EndpointReferenceType CreatePullPointSubscription(FilterType Filter, string InitialTerminationTime,
            CreatePullPointSubscriptionSubscriptionPolicy SubscriptionPolicy, ref XmlElement[] Any,
            out System.DateTime CurrentTime, out System.DateTime? TerminationTime)
        {
            // The caller's Any array goes out as is. Through the ref parameter it is then replaced
            // by the response's extension elements.
            var request = new CreatePullPointSubscriptionRequest
            {
                Filter = Filter,
                InitialTerminationTime = InitialTerminationTime,
                SubscriptionPolicy = SubscriptionPolicy,
                Any = Any
            };
            var response = ((EventPortType)this).CreatePullPointSubscription(request);
            Any = response.Any;
            CurrentTime = response.CurrentTime;
            TerminationTime = response.TerminationTime;
            // Only the endpoint reference is returned directly; its Address.Value holds the
            // subscription's address.
            return response.SubscriptionReference;
        }
    }

    #endregion

    #region Pull point subscription

    [ServiceContract(Namespace = EventNamespaces.Events, ConfigurationName = "GARVOLIX.Plugin5.EventService.PullPointSubscription")]
    public interface PullPointSubscription
    {
        [OperationContract(Action = "http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/PullMessagesRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PullMessagesResponse PullMessages(PullMessagesRequest request);
    }

    [MessageContract(WrapperName = "PullMessages", WrapperNamespace = EventNamespaces.Events, IsWrapped = true)]
    public partial class PullMessagesRequest
    {
        /// <summary>
        /// A schema duration string, for example PT10S for ten seconds, that tells the device how
        /// long it may wait before answering.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 0)]
        [XmlElement(DataType = "duration")]
        public string Timeout;

        /// <summary>
        /// The upper bound on messages returned in one reply.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 1)]
        public int MessageLimit;

        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 2)]
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    [MessageContract(WrapperName = "PullMessagesResponse", WrapperNamespace = EventNamespaces.Events, IsWrapped = true)]
    public partial class PullMessagesResponse
    {
        /// <summary>
        /// Unlike the subscription response, both times here are in the events namespace.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 0)]
        public System.DateTime CurrentTime;

        [MessageBodyMember(Namespace = EventNamespaces.Events, Order = 1)]
        public System.DateTime TerminationTime;

        /// <summary>
        /// Repeated NotificationMessage elements with no array wrapper; when there are none, the
        /// member stays null.
        /// </summary>
        [MessageBodyMember(Namespace = EventNamespaces.BaseNotification, Order = 2)]
        [XmlElement("NotificationMessage", Namespace = EventNamespaces.BaseNotification)]
        public NotificationMessageHolderType[] NotificationMessage;
    }

    public partial class PullPointSubscriptionClient : ClientBase<PullPointSubscription>, PullPointSubscription
    {
        public PullPointSubscriptionClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        PullMessagesResponse PullPointSubscription.PullMessages(PullMessagesRequest request)
        {
            return Channel.PullMessages(request);
        }

        /// <summary>
        /// Returns the device's current time; the termination time and the pulled messages come back
        /// through the out parameters.
        /// </summary>
        public System.DateTime PullMessages(string Timeout, int MessageLimit, XmlElement[] Any,
            out System.DateTime TerminationTime, out NotificationMessageHolderType[] NotificationMessage)
        {
            var request = new PullMessagesRequest
            {
                Timeout = Timeout,
                MessageLimit = MessageLimit,
                Any = Any
            };
            var response = ((PullPointSubscription)this).PullMessages(request);
            TerminationTime = response.TerminationTime;
            // A reply with no messages yields an empty array, never null.
            NotificationMessage = response.NotificationMessage ?? new NotificationMessageHolderType[0];
            return response.CurrentTime;
        }
    }

    #endregion

    #region Schema types

    [XmlType(Namespace = EventNamespaces.BaseNotification)]
    public partial class FilterType
    {
        /// <summary>
        /// Filter content is carried as raw elements built by the caller; nothing here checks it.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = EventNamespaces.Events)]
    public partial class CreatePullPointSubscriptionSubscriptionPolicy
    {
        /// <summary>
        /// Policy content is likewise passed through as raw elements.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    [XmlType(Namespace = EventNamespaces.Addressing)]
    public partial class EndpointReferenceType
    {
        /// <summary>
        /// Only the Address of an endpoint reference is read; XmlSerializer skips any other
        /// WS-Addressing children when deserialising.
        /// </summary>
        [XmlElement(Order = 0)]
        public AttributedURIType Address { get; set; }
    }

    [XmlType(Namespace = EventNamespaces.Addressing)]
    public partial class AttributedURIType
    {
        /// <summary>
        /// The address is the element's text content, such as the subscription's URI.
        /// </summary>
        [XmlText(DataType = "anyURI")]
        public string Value { get; set; }
    }

    [XmlType(Namespace = EventNamespaces.BaseNotification)]
    public partial class TopicExpressionType
    {
        /// <summary>
        /// The Dialect attribute, which names how the topic text is to be read.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")]
        public string Dialect { get; set; }

        /// <summary>
        /// Each text node of the Topic element becomes one array entry, so a topic written as one
        /// text run gives a single entry.
        /// </summary>
        [XmlText]
        public string[] Text { get; set; }
    }

    [XmlType(Namespace = EventNamespaces.BaseNotification)]
    public partial class NotificationMessageHolderType
    {
        /// <summary>
        /// The Order values fix the sequence SubscriptionReference, Topic, ProducerReference,
        /// Message, as XmlSerializer requires once one member is ordered.
        /// </summary>
        [XmlElement(Order = 0)]
        public EndpointReferenceType SubscriptionReference { get; set; }

        [XmlElement(Order = 1)]
        public TopicExpressionType Topic { get; set; }

        /// <summary>
        /// The endpoint reference of the event's producer; null when the device leaves it out.
        /// </summary>
        [XmlElement(Order = 2)]
        public EndpointReferenceType ProducerReference { get; set; }

        /// <summary>
        /// The wsnt:Message element as received; it holds the ONVIF tt:Message with its Source, Key
        /// and Data items, which callers read with XPath.
        /// </summary>
        [XmlElement(Order = 3)]
        public XmlElement Message { get; set; }
    }

    #endregion
}
