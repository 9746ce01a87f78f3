/*
 * Builds a lead record from an email body by running an ordered list of capture commands against
 * it. Each "search" command cuts the text between a prefix and a postfix, stores it back on the
 * command, and copies it into the lead field named by its capture key. "static" commands copy
 * their preset value into the same fields, and "leadsource" and "employee" commands set only the
 * lead source or owner. Commands run in list order and share one lead object, so a later command
 * for the same key overwrites an earlier one, and "lastname" depends on "firstname" having run
 * before it.
 */
using SELVANO.Shared.Models;

namespace SELVANO.Client.Helpers
{
    public class Leadhandler
    {
        /// <summary>
        /// Returns an empty lead when the list is null. The command name is compared
        /// case-insensitively through ToLower, but capture keys must match in lower case exactly. A
        /// key that matches no branch is ignored.
        /// </summary>
        public static LeadInfo ConvertMailToLead(List<CaptureCommand> capturelist, string orgmailbody)
        {
            var lead = new LeadInfo();
            if (capturelist != null)
            {
                foreach (var cm in capturelist)
                {
                    // Each command searches the whole original body, so commands are independent
                    // of each other's position in the text and may appear in any order relative to
                    // it.
                    var mailbody = orgmailbody;
                    if (cm.command.ToLower() == "search")
                    {
                        var startindex = 0;
                        var endindex = 0;
                        startindex = mailbody.IndexOf(cm.prefix);
                        // A negative index means the prefix was not found, so nothing is captured.
                        if (startindex >= 0)
                        {
                            mailbody = mailbody.Substring(startindex + cm.prefix.Length);
                            endindex = mailbody.IndexOf(cm.postfix);
                        }

                        // The capture is taken only when the postfix is found after at least one
                        // character. When the prefix or postfix is missing, or the capture would
                        // be empty, cm.value keeps whatever it already held, and that value is
                        // still copied into the lead below.
                        if (endindex > 0)
                        {
                            // Continuing the example, this stores "Anna". The result is written
                            // onto the caller's command object, so it stays visible in the list
                            // after the call returns.
                            cm.value = mailbody.Substring(0, endindex);
                        }

                        if (cm.capturekey == "firstname")
                            if (cm.value != null)
                                lead.contactname = cm.value;
                        // Appends to whatever contact name is already set, so "firstname" must
                        // come earlier in the list. With firstname "Anna" and lastname "Berg" the
                        // result is "Anna Berg". If lastname runs first, the name becomes " Berg",
                        // because concatenating null yields an empty string.
                        if (cm.capturekey == "lastname")
                            if (cm.value != null)
                                lead.contactname = lead.contactname + " " + cm.value;
                        // Replaces the whole contact name, including any name already built from
                        // firstname and lastname.
                        if (cm.capturekey == "contactname")
                            if (cm.value != null)
                                lead.contactname = cm.value;
                        if (cm.capturekey == "contactmail")
                            if (cm.value != null)
                                lead.contactmail = cm.value;
                        if (cm.capturekey == "contactphone")
                            if (cm.value != null)
                                lead.contactphone = cm.value;
                        if (cm.capturekey == "contacttitle")
                            if (cm.value != null)
                                lead.contacttitle = cm.value;
                        if (cm.capturekey == "companyname")
                            if (cm.value != null)
                                lead.companyname = cm.value;
                        if (cm.capturekey == "companystreet")
                            if (cm.value != null)
                                lead.companystreet = cm.value;
                        if (cm.capturekey == "companyzip")
                            if (cm.value != null)
                                lead.companyzip = cm.value;
                        if (cm.capturekey == "companycity")
                            if (cm.value != null)
                                lead.companycity = cm.value;
                        if (cm.capturekey == "companystate")
                            if (cm.value != null)
                                lead.companystate = cm.value;
                        if (cm.capturekey == "companycountry")
                            if (cm.value != null)
                                lead.companycountry = cm.value;
                        if (cm.capturekey == "companyvat")
                            if (cm.value != null)
                                lead.companyvat = cm.value;
                        if (cm.capturekey == "companyean")
                            if (cm.value != null)
                                lead.companyean = cm.value;
                        if (cm.capturekey == "leadsource")
                            if (cm.value != null)
                                lead.leadsource = cm.value;
                        if (cm.capturekey == "owner")
                            if (cm.value != null)
                                lead.owner = cm.value;
                        if (cm.capturekey == "notes")
                            if (cm.value != null)
                                lead.notes = cm.value;
                        if (cm.capturekey == "infotags")
                            if (cm.value != null)
                                lead.infotags = cm.value;

                    }

                    // Static commands skip text extraction and use the value configured on the
                    // command, under the same key-to-field mapping as search.
                    if (cm.command.ToLower() == "static")
                    {

                        if (cm.capturekey == "firstname")
                            if (cm.value != null)
                                lead.contactname = cm.value;
                        if (cm.capturekey == "lastname")
                            if (cm.value != null)
                                lead.contactname = lead.contactname + " " + cm.value;
                        if (cm.capturekey == "contactname")
                            if (cm.value != null)
                                lead.contactname = cm.value;
                        if (cm.capturekey == "contactmail")
                            if (cm.value != null)
                                lead.contactmail = cm.value;
                        if (cm.capturekey == "contactphone")
                            if (cm.value != null)
                                lead.contactphone = cm.value;
                        if (cm.capturekey == "contacttitle")
                            if (cm.value != null)
                                lead.contacttitle = cm.value;
                        if (cm.capturekey == "companyname")
                            if (cm.value != null)
                                lead.companyname = cm.value;
                        if (cm.capturekey == "companystreet")
                            if (cm.value != null)
                                lead.companystreet = cm.value;
                        if (cm.capturekey == "companyzip")
                            if (cm.value != null)
                                lead.companyzip = cm.value;
                        if (cm.capturekey == "companycity")
                            if (cm.value != null)
                                lead.companycity = cm.value;
                        if (cm.capturekey == "companystate")
                            if (cm.value != null)
                                lead.companystate = cm.value;
                        if (cm.capturekey == "companycountry")
                            if (cm.value != null)
                                lead.companycountry = cm.value;
                        if (cm.capturekey == "companyvat")
                            if (cm.value != null)
                                lead.companyvat = cm.value;
                        if (cm.capturekey == "companyean")
                            if (cm.value != null)
                                lead.companyean = cm.value;
                        // Unlike the other keys here, leadsource and owner are assigned without a
                        // null check, so a null static value clears a lead source or owner set
                        // earlier.
                        if (cm.capturekey == "leadsource")
                            lead.leadsource = cm.value;
                        if (cm.capturekey == "owner")
                            lead.owner = cm.value;
                        if (cm.capturekey == "notes")
                            if (cm.value != null)
                                lead.notes = cm.value;
                        if (cm.capturekey == "infotags")
                            if (cm.value != null)
                                lead.infotags = cm.value;
                    }

                    // Dedicated command that only ever sets the lead source. Any other capture key
                    // under it is ignored, and a null value is copied as is.
                    if (cm.command.ToLower() == "leadsource")
                    {
                        if (cm.capturekey == "leadsource")
                            lead.leadsource = cm.value;
                    }

                    // Dedicated command that only ever sets the owner, again copying a null value
                    // as is.
                    if (cm.command.ToLower() == "employee")
                    {
                        if (cm.capturekey == "owner")
                            lead.owner = cm.value;
                    }
                }
            }

            // Fields that no command set keep the defaults of a new LeadInfo.
            return lead;
        }
    }
}
