/*
 * Tests that the account template view model edits a copy of the group template it is given.
 * Setting a new password and switching to creating mode turns the action value to CREATE on the
 * view model only, while the source template keeps its values. Saving is allowed only once the
 * title is non-blank and something has changed. AccountTemplate builds the template through
 * clGroupTemplateType from marshal objects, so each value is tied to its setting by SettingGuid
 * and the test can read v.Setting.Abbrv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    public class ConfigDevicesTests
    {
        /// <summary>
        /// The five settings an account template carries; each one's array index becomes its
        /// ViewOrder, so the settings come out in this order.
        /// </summary>
        private static readonly string[] AccountAbbrvs =
            { "ACCOUNT_ACTION", "ACCOUNT_USERNAME", "ACCOUNT_OLD_PASSWORD", "ACCOUNT_NEW_PASSWORD", "ACCOUNT_USERLIST" };

        /// <summary>
        /// Every setting gets one value: ACCOUNT_ACTION starts at UPDATE and the rest at "old".
        /// These known starting values let the test tell the template's own values from the view
        /// model's edits.
        /// </summary>
        private static clGroupTemplate AccountTemplate(string title)
        {
            var settings = AccountAbbrvs.Select((abbrv, i) => new MarshalSetting { Guid = Guid.NewGuid(), Abbrv = abbrv, ViewOrder = i }).ToList();
            var templateGuid = Guid.NewGuid();
            var mTemplate = new MarshalGroupTemplate
                                {
                                    Guid = templateGuid,
                                    Title = title,
                                    Values = settings.Select(s => new MarshalSettingValue
                                                                      {
                                                                          Guid = Guid.NewGuid(),
                                                                          SettingGuid = s.Guid,
                                                                          TemplateGuid = templateGuid,
                                                                          Value = s.Abbrv == "ACCOUNT_ACTION" ? "UPDATE" : "old"
                                                                      }).ToList()
                                };
            // The template is wrapped in a type holding the settings, and the type's single
            // template is returned. That template is a clGroupTemplate whose values expose their
            // Setting, which the assertions read.
            var type = new clGroupTemplateType(new MarshalGroupTemplateType
                                                   {
                                                       Guid = Guid.NewGuid(),
                                                       Settings = settings,
                                                       Templates = new List<MarshalGroupTemplate> { mTemplate }
                                                   });
            return type.Templates.Single();
        }

        [Fact]
        public void EditedAccountTemplateWorksOnACopyAndCanBeSavedOnlyWithATitleAndAChange()
        {
            var template = AccountTemplate("admins");
            var vm = new AccountSettingsTemplateVm(template, true, false);

            // Freshly opened on an existing template, nothing has changed, so creating mode is off
            // and CanCreate is false.
            Assert.False(vm.IsCreating);
            Assert.False(vm.CanCreate);

            vm.NewPassword = "secret";
            vm.IsCreating = true;

            Assert.True(vm.CanCreate);
            // The action switch shows on the view model, while the template still holds "old" and
            // "UPDATE". This proves the edits went to a copy.
            Assert.Equal("CREATE", vm.Values.Single(v => v.Setting.Abbrv == "ACCOUNT_ACTION").Value);
            Assert.Equal("old", template.Values.Single(v => v.Setting.Abbrv == "ACCOUNT_NEW_PASSWORD").Value);
            Assert.Equal("UPDATE", template.Values.Single(v => v.Setting.Abbrv == "ACCOUNT_ACTION").Value);

            // A title of one space counts as missing, so CanCreate stays false even with the third
            // argument true.
            Assert.False(new AccountSettingsTemplateVm(AccountTemplate(" "), true, true).CanCreate);
        }
    }
}
