/*
 * Wraps an alarm template, a name plus a list of triggers, and moves it between client and server.
 * Reading goes through Update, which builds each trigger with clTriggerBase.Create. Writing goes
 * through CreateMarshal, which passes the template's guid to every trigger. Save sends the marshal
 * form through the alarm template facade, keeps the guid the server returns and then marks the
 * template and its triggers as saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.MarshalObjects.Validator.Alarm;

namespace GARVOLIX.Client.Alarm.Templates
{
    /// <summary>
    /// The client's face of an alarm template (MarshalTemplate): a named set of triggers.
    /// </summary>
    public class clTemplate : clObject
    {
        private List<clTriggerBase> _triggers = new List<clTriggerBase>();

        public string Name { get; set; }

        public List<clTriggerBase> Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }

        public clTemplate()
        {
        }

        public clTemplate(MarshalTemplate mTemplate)
        {
            Update(mTemplate);
        }

        private void Update(MarshalTemplate mTemplate)
        {
            Guid = mTemplate.Guid;
            IsCreated = mTemplate.IsCreated;
            IsEdited = mTemplate.IsEdited;
            IsDeleted = mTemplate.IsDeleted;
            Name = mTemplate.Name;
            // Triggers for which clTriggerBase.Create returns null are dropped, so the list holds
            // no nulls; a null list from the marshal becomes empty.
            Triggers = mTemplate.Triggers != null
                           ? mTemplate.Triggers.Select(clTriggerBase.Create).Where(trigger => trigger != null).ToList()
                           : new List<clTriggerBase>();
        }

        public MarshalTemplate CreateMarshal()
        {
            var mTemplate = new MarshalTemplate
                                {
                                    Guid = Guid,
                                    IsCreated = IsCreated,
                                    IsEdited = IsEdited,
                                    IsDeleted = IsDeleted,
                                    Name = Name
                                };
            // Each trigger is given the template's current Guid, which ties it to this template in
            // the marshal form.
            mTemplate.Triggers = Triggers.Select(trigger => trigger.CreateMarshal(Guid)).ToList();
            return mTemplate;
        }

        public override void LoadProperties()
        {
            var mTemplate = ProcessManager.GetAlarmTemplateFacade().GetByGuid(Guid);
            // If the server no longer knows the guid, the object keeps its current values.
            if (mTemplate != null)
            {
                Update(mTemplate);
            }
        }

        public void Save()
        {
            // The returned guid replaces the local one before SetSavedOK runs, so a newly created
            // template ends up carrying the guid the server gave it.
            Guid = ProcessManager.GetAlarmTemplateFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        public override void SetSavedOK()
        {
            // The base runs first for the template's own flags, and the triggers follow.
            base.SetSavedOK();
            // Triggers deleted on the server are gone; the others are now saved.
            Triggers.RemoveAll(trigger => trigger.IsDeleted);
            foreach (var trigger in Triggers)
            {
                trigger.SetSavedOK();
            }
        }

        /// <summary>
        /// The template as the server's validator judges it: a name, at least one trigger, valid triggers.
        /// </summary>
        public ValidationResult Validate()
        {
            // The check runs on the marshal form, so it judges exactly what Save would send.
            return new TemplateValidator().Validate(CreateMarshal());
        }

        /// <summary>
        /// True when no template on the server has this template's name yet.
        /// </summary>
        public bool CheckUniqueName()
        {
            return ProcessManager.GetAlarmTemplateFacade().CheckUniqueName(Name);
        }

        public static List<clTemplate> GetAll()
        {
            return ProcessManager.GetAlarmTemplateFacade().GetAll().Select(mTemplate => new clTemplate(mTemplate)).ToList();
        }

        public static clTemplate GetByGuid(Guid guid)
        {
            var mTemplate = ProcessManager.GetAlarmTemplateFacade().GetByGuid(guid);
            // Null when the server has no template with this guid.
            return mTemplate != null ? new clTemplate(mTemplate) : null;
        }
    }
}
