/*
 * Online surveillance cell view whose equality follows its controller. Equals accepts either a
 * controller or another such view and compares controllers, and GetHashCode mixes the controller's
 * stream identificator with the view's runtime type.
 */
using System;
using GARVOLIX.Controls.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;

namespace GARVOLIX.Controls.Surveillance.Online
{
    public class SurveillanceOnlineCellView : BaseSurveillanceCellView<ISurveillanceOnlineCellController>, ISurveillanceOnlineCellView
    {
        public SurveillanceOnlineCellView(ISurveillanceOnlineCellController controller)
            : base(controller)
        {
        }
        public override bool Equals(object obj)
        {
            var otherController = obj as ISurveillanceOnlineCellController;
            if (otherController != null)
            {
                return Controller.Equals(otherController);
            }
            var otherView = obj as SurveillanceOnlineCellView;
            return otherView != null && Controller.Equals(otherView.Controller);
        }
        public override int GetHashCode()
        {
            // The XOR with the type hash separates views of different types that share an
            // identificator. The cast requires the controller to implement IStreamObserver.
            return ((IStreamObserver) Controller).GetIdentificator.GetHashCode() ^ GetType().GetHashCode()  ;
        }
    }
}
