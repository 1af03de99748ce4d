/*
 * Picks a web-authorization strategy for a device by its vendor id. HikVision devices are further
 * split by device type and Sunell devices by firmware string, and any other vendor throws. Two
 * helpers work on an mshtml HTMLDocument: one appends a script element holding given JavaScript to
 * the page head, and the other yields elements whose className attribute equals a given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mshtml;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization;
using WebAutorization = GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class AuthorizationStarategyHelper
    {
        public static ScriptWebAuthorizeStrategy CreateStrategy(MarshalDevice device)
        {
            if (device.Vendor.Id == MarshalVendor.Dahua.Id)
            {
                return new WebAutorization.GarvoLix.Vendor1.DahuaWebAuthorizeStrategy(device);
            }

            if (device.Vendor.Id == MarshalVendor.HikVision.Id)
            {
                // Only the IPC device type gets the IPC strategy; every other HikVision type gets
                // the NVR one.
                return device.DeviceTypeId == (int)MarshalDeviceType.IPC ? (ScriptWebAuthorizeStrategy)new WebAutorization.GarvoLix.Vendor2.HikIpcWebAuthorizeStrategy(device) : new WebAutorization.GarvoLix.Vendor2.HikNvrWebAuthorizeStrategy(device);
            }

            if (device.Vendor.Id == MarshalVendor.Sunell.Id)
            {
                // Reads single digits at positions 1 and 3 of the firmware string. For example,
                // "V1.9..." gives major 1 and minor 9, and 9 > 8 selects the new strategy, while
                // "V1.8..." selects the old one. A string shorter than four characters, or a
                // non-digit at either position, makes this throw.
                var chars = device.FirmwareVersion.ToCharArray();
                var firstMajorNum = int.Parse(chars[1].ToString());
                var firstMinorNum = int.Parse(chars[3].ToString());
                return firstMajorNum > 1 || firstMinorNum > 8 ? (ScriptWebAuthorizeStrategy) new WebAutorization.GarvoLix.Vendor3.SunellNewWebAuthorizeStrategy(device) : new WebAutorization.GarvoLix.Vendor3.SunellOldWebAuthorizeStrategy(device);
            }

            if (device.Vendor.Id == MarshalVendor.Xm.Id)
            {
                return new WebAutorization.Xm.XmWebAuthorizeStrategy(device);
            }

            if (device.Vendor.Id == MarshalVendor.Onvif.Id)
            {
                return new WebAutorization.Onvif.OnvifWebAuthorizeStrategy(device);
            }

            // Reached for any vendor id not matched above.
            throw new ArgumentOutOfRangeException();
        }

        public static void InjectJs(HTMLDocument document, string script)
        {
            // First throws if the document has no head element.
            var head = document.getElementsByTagName("head").Cast<HTMLHeadElement>().First();
            var jq = (IHTMLScriptElement)document.createElement("script");
            head.appendChild((IHTMLDOMNode)jq);
            jq.text = script;
        }

        public static IEnumerable<IHTMLElement> ElementsByClass(this HTMLDocument doc, string className)
        {
            // The whole attribute value must equal className, so an element carrying several
            // classes, such as "a b", does not match "a".
            return doc.all.Cast<IHTMLElement>().Where(e => e.getAttribute("className") as string == className);
        }
    }
}
