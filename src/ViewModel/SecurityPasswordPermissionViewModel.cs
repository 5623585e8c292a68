/*
 * Every property reads and writes the permission bits through the private Permission property,
 * which goes to the ticket on each access, so the page keeps no copy of the bits and shows what
 * the ticket holds. The print and edit lists turn a list index into bits and back through
 * SPDPermissionUtility, and the copy and accessibility boxes set single rights. The only local
 * state is mPermissionEnabled, which together with the copy bit decides whether the accessibility
 * box can be changed. Each write ends with a conflict check of the whole ticket.
 */
using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System.Collections.ObjectModel;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Permissions of a password-secured document: the print and edit choices and the copy and accessibility
    /// rights, kept as the PDF permission bits (SPDPermissionUtility) in the ticket's PDFSecurity, the setting
    /// SPDUtility.SetNotRecommendedValue reads as those bits. Password counterpart of SecurityPKIPermissionViewModel,
    /// with the same properties for the same view.
    /// </summary>
    public class SecurityPasswordPermissionViewModel : ViewModelBase
    {
        private SPDContext mContext;
        /// <summary>
        /// Not kept in the ticket; it is set only through PermissionEnabled and gates
        /// AccessibilityPermissionEnabled.
        /// </summary>
        private bool mPermissionEnabled;

        public SecurityPasswordPermissionViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public string PermissionSettingLabel
        {
            get { return mContext.langMgr.LoadString(275); }
        }

        public string PrintPermissionLabel
        {
            get { return mContext.langMgr.LoadString(295); }
        }

        public ObservableCollection<ViewContent> PrintPermissionContentList
        {
            get { return SPDUtility.GetViewContentList(ParamDefResourceMap.PrintPermission, mContext); }
        }

        public int PrintPermissionSelectedID
        {
            // The index is worked out from the bits on every read, so a change made to the ticket
            // elsewhere shows once this property is raised.
            get { return SPDPermissionUtility.GetPrintPermissionIndex(Permission); }
            set
            {
                // -1 comes from the view when the refreshed list has no selection yet.
                if (value < 0)
                {
                    return;
                }
                // The new bits are built from the index and the current bits, which are read from
                // the ticket just before.
                Permission = SPDPermissionUtility.SetPrintPermissionIndex(value, Permission);
                OnPropertyChanged();
            }
        }

        public string EditPermissionLabel
        {
            get { return mContext.langMgr.LoadString(299); }
        }

        public ObservableCollection<ViewContent> EditPermissionContentList
        {
            get { return SPDUtility.GetViewContentList(ParamDefResourceMap.EditPermission, mContext); }
        }

        public int EditPermissionSelectedID
        {
            get { return SPDPermissionUtility.GetEditPermissionIndex(Permission); }
            set
            {
                // -1 comes from the view when the refreshed list has no selection yet.
                if (value < 0)
                {
                    return;
                }
                Permission = SPDPermissionUtility.SetEditPermissionIndex(value, Permission);
                OnPropertyChanged();
            }
        }

        public string CopyPermissionLabel
        {
            get { return mContext.langMgr.LoadString(305); }
        }

        /// <summary>
        /// Granting copy grants accessibility too, as on the PKI page.
        /// </summary>
        public bool? CopyPermissionContent
        {
            get { return SPDPermissionUtility.GetCopyPermission(Permission); }
            set
            {
                // A null (indeterminate) check box counts as not allowed, the same as false.
                bool allow = value == true;
                // Both changes are made on the local copy p, so the ticket gets one Set and one
                // conflict check instead of two.
                uint p = SPDPermissionUtility.SetCopyPermission(Permission, allow);
                if (allow)
                {
                    p = SPDPermissionUtility.SetAccessibilityPermission(p, true);
                }
                Permission = p;
                OnPropertyChanged();
                // The accessibility check state and whether it can be changed both depend on the
                // copy bit, so the view must read them again.
                OnPropertyChanged("AccessibilityPermissionContent");
                OnPropertyChanged("AccessibilityPermissionEnabled");
            }
        }

        public string AccessibilityPermissionLabel
        {
            get { return mContext.langMgr.LoadString(306); }
        }

        public bool? AccessibilityPermissionContent
        {
            get { return SPDPermissionUtility.GetAccessibilityPermission(Permission); }
            set
            {
                Permission = SPDPermissionUtility.SetAccessibilityPermission(Permission, value == true);
                OnPropertyChanged();
            }
        }

        public bool PermissionEnabled
        {
            get { return mPermissionEnabled; }
            set
            {
                mPermissionEnabled = value;
                OnPropertyChanged();
                // AccessibilityPermissionEnabled is computed from this flag, so the view must read
                // it again.
                OnPropertyChanged("AccessibilityPermissionEnabled");
            }
        }

        /// <summary>
        /// Accessibility can be changed only while copying is not allowed (copy forces it on).
        /// </summary>
        public bool AccessibilityPermissionEnabled
        {
            // A null copy state counts as not allowed here, so the box stays editable.
            get { return mPermissionEnabled && SPDPermissionUtility.GetCopyPermission(Permission) != true; }
        }

        /// <summary>
        /// The permission bits in the ticket (PDFSecurity).
        /// </summary>
        private uint Permission
        {
            get
            {
                int value = 0;
                long result = mContext.ticket.Get(SettingIdentifier.PDFSecurity, ref value);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
                }
                // This reinterprets the bits rather than converting the value, so a negative
                // ticket value keeps its high bits; for example, -4 becomes 4294967292.
                return unchecked((uint)value);
            }
            set
            {
                long err = 0;
                // This is the reverse reinterpretation, so the getter reads back exactly the bits
                // written here.
                int bits = unchecked((int)value);
                long result = mContext.ticket.Set(SettingIdentifier.PDFSecurity, bits, ref err, CheckTarget.ALL);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, bits.ToString(), result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.PDFSecurity, bits, result);
                }
                // Conflicts are checked again even after a refused Set. The resulting flag is not
                // passed on to any event from this class.
                long conflictedFlag = 0;
                mContext.ticket.ValidateConflict(ref conflictedFlag);
            }
        }
    }
}
