/*
 * Plugs the GZip encoder into a WCF binding. The binding element wraps an inner encoding element,
 * hands out a GZipMessageEncoderFactory built around the inner element's factory, and adds itself
 * to the binding parameters so the transport below uses this encoding when it builds channels. The
 * factory creates one GZipMessageEncoder and returns that same encoder every time.
 */
using System;
using System.ServiceModel.Channels;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// Message encoding binding element that compresses what the inner encoding writes with GZip.
    /// </summary>
    public class GZipMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        /// <summary>
        /// Assigned only in the constructor, after a null check, so it is never null.
        /// </summary>
        public MessageEncodingBindingElement InnerMessageEncodingBindingElement { get; private set; }

        public GZipMessageEncodingBindingElement(MessageEncodingBindingElement innerMessageEncodingBindingElement)
        {
            if (innerMessageEncodingBindingElement == null)
                throw new ArgumentNullException("innerMessageEncodingBindingElement");
            InnerMessageEncodingBindingElement = innerMessageEncodingBindingElement;
        }

        /// <summary>
        /// Both reading and setting go to the inner element, so the two can never disagree on the
        /// message version.
        /// </summary>
        public override MessageVersion MessageVersion
        {
            get { return InnerMessageEncodingBindingElement.MessageVersion; }
            set { InnerMessageEncodingBindingElement.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new GZipMessageEncoderFactory(InnerMessageEncodingBindingElement.CreateMessageEncoderFactory());
        }

        /// <summary>
        /// The inner element is cloned too, so the copy does not share its inner settings with the
        /// original.
        /// </summary>
        public override BindingElement Clone()
        {
            return new GZipMessageEncodingBindingElement((MessageEncodingBindingElement)InnerMessageEncodingBindingElement.Clone());
        }

        /// <summary>
        /// The ?? sends a null answer from the inner element, the usual answer for an unknown T, on
        /// to the base implementation.
        /// </summary>
        public override T GetProperty<T>(BindingContext context)
        {
            // Reader quotas and the like belong to the inner encoding.
            return InnerMessageEncodingBindingElement.GetProperty<T>(context) ?? base.GetProperty<T>(context);
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            // Adding itself to the binding parameters is how the transport below finds this
            // encoding element; without it the transport would fall back to its own default
            // encoder.
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        /// <summary>
        /// Does the same as the build methods, so the check runs against the binding as it will
        /// really be built.
        /// </summary>
        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelListener<TChannel>();
        }
    }

    /// <summary>
    /// Gives the GZip encoder around the inner factory's encoder.
    /// </summary>
    public class GZipMessageEncoderFactory : MessageEncoderFactory
    {
        /// <summary>
        /// Built once per factory and returned to every caller; the encoder keeps only its readonly
        /// inner encoder, so sharing it carries no per-message state.
        /// </summary>
        private readonly MessageEncoder _encoder;

        public GZipMessageEncoderFactory(MessageEncoderFactory innerFactory)
        {
            if (innerFactory == null)
                throw new ArgumentNullException("innerFactory");
            _encoder = new GZipMessageEncoder(innerFactory.Encoder);
        }

        public override MessageEncoder Encoder
        {
            get { return _encoder; }
        }

        /// <summary>
        /// Taken from the GZip encoder, which in turn reports the inner encoder's version.
        /// </summary>
        public override MessageVersion MessageVersion
        {
            get { return _encoder.MessageVersion; }
        }
    }
}
