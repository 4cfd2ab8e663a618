/*
 * Medical item classes numbered 0 to 5. Each carries a short Description text that differs from
 * its name, such as "SCH" for Scheduled.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum MedicalItemType
    {
        [Description("None")]
        None = 0,
        [Description("SCH")]
        Scheduled = 1,
        [Description("N")]
        NonScheduled = 2,
        [Description("Others")]
        Others = 3,
        [Description("SCH-H1")]
        ScheduledH1 = 4,
        [Description("NOTI")]
        Notifiable = 5
    }
}
