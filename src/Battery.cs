using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using Microsoft.Win32;

using HP.SupportFramework.Common;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.Common.AppProperties;
using HP.SupportFramework.ServiceManager.Interfaces;
using HP.SupportFramework.HPSFWarranty;
using HP.SupportFramework.UI.ViewModel;
using HP.SupportFramework.Localization;

using System.Web.UI;
using System.Net.Security;
using HP.SupportFramework.ServiceManager.Utilities;

namespace PRITEVEL.Model
{
    /// <summary>
    /// One instance describes one battery slot. The constructor does nearly all the work;
    /// afterwards only the button handlers run, and they read the shared results list in
    /// HCSettings, not the BCResults passed in. The plain string properties (status, description,
    /// result view, purchase text, failure-ID text, index label) raise no change notification, so
    /// the view sees the values set during construction.
    /// </summary>
    class Battery : ViewModelBase
    {
        /// <summary>
        /// Source of translations, warranty checks, the results list and the launch helpers for
        /// every method here. The constructor replaces this default instance with the caller's
        /// settings; when the caller passes null, this default stays and no display property is
        /// set.
        /// </summary>
        private csSettings HCSettings = new csSettings();
        /// <summary>
        /// Has no initializer, so it starts at Visibility.Visible, the enum's zero value. The
        /// constructor lowers it to Hidden before setLinkMessage can raise it again through
        /// PurchaseButtonVisibility.
        /// </summary>
        private Visibility purchasebuttonvisibility;
        /// <summary>
        /// Stays Collapsed until setWarrantyMessage builds a failure-ID line for one of the codes
        /// it handles.
        /// </summary>
        private Visibility batterywarrantyidvisibility = Visibility.Collapsed;
        /// <summary>
        /// Page address returned by the last CheckEAS call, or empty. CheckEAS always overwrites it
        /// at its end, so a failed call clears an earlier URL. HPInwarrantySupport opens it only
        /// when it is non-empty.
        /// </summary>
        string easUrl = string.Empty;


        /// <summary>
        /// Fills every display property from one result. Nothing happens unless hcsettings is
        /// non-null and battindex is above zero. With battindex 3 or more the codes still map, but
        /// no index label and no button command are set. Any exception thrown while mapping, for
        /// example from a null res or a missing application property, lands in the catch, which
        /// shows the unknown state instead.
        /// </summary>
        public Battery(BCResults res, int battindex, csSettings hcsettings)
        {
            try
            {
                if (hcsettings != null)
                {
                    HCSettings = hcsettings;
                    // Hidden, unlike Collapsed, keeps the button's layout space. setLinkMessage
                    // may raise it to Visible below.
                    purchasebuttonvisibility = Visibility.Hidden;
                    if (battindex > 0)
                    {
                        batteryindex = battindex;

                        // Unboxes a value stored in Application.Current.Properties. If the key is
                        // missing the lookup yields null, the cast throws, and the catch block
                        // shows the unknown state. It has to be read here, before
                        // setadvancedModeText, setLinkMessage and CheckEAS run, because all three
                        // branch on it.
                        advancedMode = (bool)Application.Current.Properties["advancedMode"];

                        if (battindex == 1)
                        {
                            // Only indexes 1 and 2 get a label; any other index leaves
                            // BatteryIndexDesc null.
                            BatteryIndexDesc = HCSettings.getResourceTranslation("strPrimary");
                        }
                        else if (battindex == 2)
                        {
                            BatteryIndexDesc = HCSettings.getResourceTranslation("strSecondary");
                        }

                        if (advancedMode)
                        {
                            // Fills the detailed service fields and, for codes in the valid range,
                            // the failure-ID line through setWarrantyMessage. For this reason the
                            // switch below calls setWarrantyMessage only in basic mode.
                            setadvancedModeText(batteryindex, res);

                            // Valid detail data means a code below 0x60 or from 0x70 through 0x7F.
                            // For example 0x45 and 0x72 show the advanced panel, while 0x60 and
                            // 0x93 fall back to the basic panel. A negative code such as -99999 is
                            // also below 0x60 and so counts as valid here.
                            if ((res.testResultCode < 0x60) || ((res.testResultCode >= 0x70) && (res.testResultCode < 0x80)))
                            {

                                AdvanceModeVisibility = Visibility.Visible;
                                BasicModeVisibility = Visibility.Collapsed;
                                // setLinkMessage returns without changes in advanced mode, so the
                                // purchase button collapsed here stays collapsed.
                                PurchaseButtonVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                // Dont show non valid data
                                AdvanceModeVisibility = Visibility.Collapsed;
                                // The purchase button keeps the Hidden value set above, since
                                // setLinkMessage also does nothing in advanced mode.
                                BasicModeVisibility = Visibility.Visible;
                            }

                            // Both branches write the backing field directly, so no change
                            // notification is raised. The second slot never shows the charge area;
                            // the first follows the shared GlobalDataClass setting.
                            if (battindex == 2)
                                battery1chargevisibility = Visibility.Collapsed;
                            else
                                battery1chargevisibility = GlobalDataClass.ChargeVisibility;
                        }

                        // Each branch sets the result view string and the translated status and
                        // description, calls setLinkMessage, and then picks the button command.
                        // The lnk1 handlers go to BuyOrSupport and the lnk2 handlers open the
                        // calibration viewer. A command is assigned only for indexes 1 and 2.
                        switch (res.testResultCode)
                        {
                            // Codes 0x00 through 0x04 share the same status, link logic and
                            // command, and differ only in the description key.
                            case 0x00: //No Issue
                                {
                                    batteryresultview = "ok";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgOK");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            case 0x01: //No_Issue_No_AC
                                {
                                    batteryresultview = "ok";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgOKNoAC");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            case 0x03: //No_Issue_Temperature
                                {
                                    batteryresultview = "ok";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgOKTemp");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            case 0x02: //No_Issue_Multi
                                {
                                    batteryresultview = "ok";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgOKMulti");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            case 0x4: //No_Issue_Deep
                                {
                                    batteryresultview = "ok";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgOKDeep");

                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            // The calibration range is the only one that uses the lnk2 handlers,
                            // which open the calibration viewer instead of BuyOrSupport.
                            case 0x20: //Issue_Uncalibrated_Stale_Relearn
                            case 0x21:
                            case 0x22:
                            case 0x23:
                            case 0x24:
                                {
                                    batteryresultview = "poor";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueCalibrate");

                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgCalibrate");

                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk2Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk2Bat2_Click);
                                    break;
                                }

                            // The weak range picks its description by warranty state. CheckEAS
                            // runs after setLinkMessage and fills easUrl for a later click; it
                            // sends nothing in advanced mode, offline, or when the battery is out
                            // of warranty.
                            case 0x30: //Issue_Swollen_Bad_SAW
                            case 0x31:
                            case 0x32:
                            case 0x33:
                            case 0x34:
                                {
                                    batteryresultview = "poor";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueWeak");
                                    if (HCSettings.inWarranty(res))
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgWeakInWarranty");
                                    else
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgWeakNotInWarranty");

                                    setLinkMessage(res);
                                    CheckEAS(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }

                            // The replace range is the only case here that calls
                            // setWarrantyMessage itself. It is skipped in advanced mode because
                            // setadvancedModeText has already appended the failure ID, and a
                            // second call would append another token to BatteryWarrantyIdDesc.
                            case 0x40: //Issue_Swollen_Replace_Customer
                            case 0x41:
                            case 0x42:
                            case 0x43:
                            case 0x44:
                            case 0x45:
                            case 0x46:
                            case 0x47:
                                {
                                    batteryresultview = "fail";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueReplace");
                                    if (HCSettings.inWarranty(res))
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgReplaceInWarranty");
                                    else
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgReplaceOutOfWarranty");

                                    setLinkMessage(res);
                                    CheckEAS(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    if(!advancedMode)
                                        setWarrantyMessage(res);
                                    break;
                                }

                            // The very weak range works like the weak range. It shows no
                            // failure-ID line in basic mode, because for these codes only
                            // setadvancedModeText calls setWarrantyMessage.
                            case 0x70: //Issue_Swollen_Replace_Warranty
                            case 0x71:
                            case 0x72:
                            case 0x73:
                            case 0x74:
                                {
                                    batteryresultview = "fail";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueVeryWeak");
                                    if (HCSettings.inWarranty(res))
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgVeryWeakInWarranty");
                                    else
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgVeryWeakNotInWarranty");

                                    setLinkMessage(res);
                                    CheckEAS(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);

                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);

                                    break;
                                }

                            // No battery: setLinkMessage runs before the index test, and the
                            // description and command differ by slot. A click reaches
                            // BuyOrSupport, which acts on this code only for the second slot.
                            case 0x60: // No_Battery
                                {
                                    batteryresultview = "unknown";

                                    BatteryStatusText = HCSettings.getResourceTranslation("strNoBattery");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                    {
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgNoBatteryPrimary");
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    }
                                    else if (battindex == 2)
                                    {
                                        BatteryDescText = HCSettings.getResourceTranslation("strMsgNoBatterySecondary");
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    }

                                    break;
                                }

                            // The unknown range assigns no command, so BatteryButtonCommand stays
                            // null for these codes.
                            case 0x90:
                            case 0x91:
                            case 0x92:
                            case 0x93:
                            case 0x94:
                            case 0x95: //Issue_Unknown
                                {
                                    batteryresultview = "unknown";

                                    BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");

                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgUnknown");
                                    setLinkMessage(res);
                                    break;
                                }

                            // Any other code, including gaps such as 0x05 or 0x25 and the value
                            // -99999, shows the error message. The lnk1 command is still assigned,
                            // but BuyOrSupport has no case for such codes, so a click does
                            // nothing.
                            default:
                                {
                                    batteryresultview = "unknown";

                                    BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");

                                    BatteryDescText = HCSettings.getResourceTranslation("strMsgError");
                                    setLinkMessage(res);
                                    if (battindex == 1)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                                    else if (battindex == 2)
                                        BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                                    break;
                                }
                        }
                        // Appends the code in uppercase hex after a space, so 0x45 gives a status
                        // ending in " (45)". A negative code is printed as its two's complement
                        // bits, not with a minus sign.
                        if (advancedMode)
                        {
                            BatteryStatusText = BatteryStatusText + " (" + res.testResultCode.ToString("X") + ")";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Fallback for any exception above. It forces the basic panel, and the unknown
                // status and error message replace whatever the switch had set. Purchase
                // visibility and the button command keep whatever values they had reached before
                // the exception.
                AdvanceModeVisibility = Visibility.Collapsed;
                BasicModeVisibility = Visibility.Visible;

                int code = 0x94; //Issue_Unknown
                batteryresultview = "unknown";

                BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                BatteryDescText = HCSettings.getResourceTranslation("strMsgError");

                // Writes the fallback code back into the caller's object, so any later reader of
                // that same object sees 0x94 instead of the code that failed. BuyOrSupport has no
                // case for 0x94.
                if(res != null)
                    res.testResultCode = code;

                // advancedMode is still false here if the exception came before it was read.
                // Unlike the normal path, no space goes before the parenthesis, giving a status
                // ending in "(94)".
                if (advancedMode)
                {
                    BatteryStatusText = BatteryStatusText + "(" + code.ToString("X") + ")";
                }
            }
        }

        /// <summary>
        /// Decides whether the purchase or support button shows, and with which text. It acts only
        /// in basic mode and only ever raises the button to Visible; when a case's conditions fail,
        /// the Hidden value set by the constructor remains. Exceptions are swallowed, and the
        /// button stays as it was.
        /// </summary>
        private void setLinkMessage(BCResults res)
        {
            try
            {
                if (!advancedMode)
                {
                    switch (res.testResultCode)
                    {
                        case 0x00: //No Issue
                        case 0x01:
                        case 0x02:
                        case 0x03:
                        case 0x04:
                            {
                                // Healthy batteries offer accessories only when
                                // ShowHPBatteriesAccessories allows it.
                                if (HCSettings.ShowHPBatteriesAccessories)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentAccessories");
                                }
                            }
                            break;
                        case 0x30: // Swollen
                        case 0x31:
                        case 0x32:
                        case 0x33:
                        case 0x34:
                            {
                                // The two tests exclude each other through inWarranty. Out of
                                // warranty with accessories allowed, the replacement purchase text
                                // shows; in warranty with IsHPSAValid, the contact text shows. For
                                // example, a battery in warranty with IsHPSAValid false leaves the
                                // button Hidden.
                                if (HCSettings.ShowHPBatteriesAccessories && !HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }

                                if (HCSettings.inWarranty(res) && HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }
                            }
                            break;


                        // Same two-way rule as the weak range above.
                        case 0x40: // Swollen
                        case 0x41:
                        case 0x42:
                        case 0x43:
                        case 0x44:
                        case 0x45:
                        case 0x46:
                        case 0x47:
                            {
                                if (HCSettings.ShowHPBatteriesAccessories && !HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }

                                if (HCSettings.inWarranty(res) && HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }
                            }
                            break;
                        // Same two-way rule as the weak and replace ranges.
                        case 0x70: // err Very Weak
                        case 0x71:
                        case 0x72:
                        case 0x73:
                        case 0x74:
                            {
                                if (HCSettings.ShowHPBatteriesAccessories && !HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }

                                if (HCSettings.inWarranty(res) && HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }
                            }
                            break;

                        case 0x60: //No Battery

                            {
                                // Only a result whose deviceInstance is 1 can show a purchase
                                // offer here; for any other instance the button stays Hidden.
                                if (res.deviceInstance == 1)
                                {
                                    if (HCSettings.ShowHPBatteriesAccessories)
                                    {
                                        PurchaseButtonVisibility = Visibility.Visible;
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("strMessagePurchaseSecond");
                                    }
                                }
                            }
                            break;

                        // Calibration codes show the button with no condition, using the
                        // calibration text; the lnk2 command behind it opens the viewer.
                        case 0x20: //Uncalibrated / Stale / Relearn
                        case 0x21:
                        case 0x22:
                        case 0x23:
                        case 0x24:
                            {
                                PurchaseButtonVisibility = Visibility.Visible;
                                PurchaseBatteryDesc = HCSettings.getResourceTranslation("strMsgCalibrateLearn");

                            }
                            break;

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises change notification, so a change made after binding still reaches the view.
        /// </summary>
        public Visibility PurchaseButtonVisibility
        {
            get
            {
                return purchasebuttonvisibility;
            }
            set
            {
                purchasebuttonvisibility = value;
                OnPropertyChanged("PurchaseButtonVisibility");
            }
        }
        public Visibility BatteryWarrantyIdVisibility
        {
            get
            {
                return batterywarrantyidvisibility;
            }
            set
            {
                batterywarrantyidvisibility = value;
                OnPropertyChanged("BatteryWarrantyIdVisibility");
            }
        }
        /// <summary>
        /// Backing field for ShowFailureID, whose setter raises no notification. setWarrantyMessage
        /// sets it to Hidden for healthy and calibration codes.
        /// </summary>
        private Visibility showFailureID;
        public Visibility ShowFailureID
        {
            get
            {
                return showFailureID;
            }
            set
            {
                showFailureID = value;
            }
        }
        /// <summary>
        /// Appends a failure-ID token to BatteryWarrantyIdDesc. In advanced mode
        /// setadvancedModeText first sets that to the translated label. In basic mode it starts
        /// null, so only the token remains, for example a leading space followed by the ID. Codes
        /// outside the listed ranges change nothing. serviceMode is unboxed like advancedMode and
        /// throws if missing; both callers catch that.
        /// </summary>
        private void setWarrantyMessage(BCResults res)
        {
            HPWarranty warrantyCheck = new HPWarranty();
            bool serviceMode = (bool)Application.Current.Properties["serviceMode"];


            switch (res.testResultCode)
            {
                case 0x00: //No Issue
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x04:
                case 0x20:
                case 0x21:
                case 0x22:
                case 0x23:
                case 0x24:
                    {
                        // Healthy and calibration codes: service mode with a battery that
                        // canBeSpare accepts appends " SOK", otherwise advanced mode appends "
                        // OK". With neither, the line stays hidden.
                        if (serviceMode && HCSettings.canBeSpare(res))
                        {
                            BatteryWarrantyIdDesc = BatteryWarrantyIdDesc + " SOK";
                            BatteryWarrantyIdVisibility = Visibility.Visible;
                        }
                        else if (advancedMode)
                        {
                            BatteryWarrantyIdDesc = BatteryWarrantyIdDesc + " OK";
                            BatteryWarrantyIdVisibility = Visibility.Visible;
                        }
                        ShowFailureID = Visibility.Hidden;
                        break;
                    }

                case 0x30:
                case 0x31: //Swollen / Bad / SAW
                case 0x32:
                case 0x33:
                case 0x34:
                case 0x40: //Swollen
                case 0x41:
                case 0x42:
                case 0x43:
                case 0x44:
                case 0x45:
                case 0x46:
                case 0x47:
                case 0x70: // err Very Weak
                case 0x71:
                case 0x72:
                case 0x73:
                case 0x74:
                    {
                        // In warranty, the ID comes from getWarrantyID with op 1537, or 1538 when
                        // deviceInstance is 1, plus the year, month and day of the warranty start
                        // date. HPInwarrantySupport and CheckEAS compute the ID the same way, so
                        // the three computations must stay in step.
                        if (HCSettings.inWarranty(res))
                        {
                            ushort op = 1537;
                            if (res.deviceInstance == 1)
                                op = 1538;
                            BatteryWarrantyIdDesc = BatteryWarrantyIdDesc + " " + HCSettings.getWarrantyID(op,
                                    (ushort)HCSettings.WarrantyStartDate.Year, (ushort)HCSettings.WarrantyStartDate.Month, (ushort)HCSettings.WarrantyStartDate.Day);
                        }
                        else
                        {
                            // Out of warranty, warranty types 0, 1, 2, 3 and 8 append " REOOW".
                            // Any other type, -99999 included, replaces the whole text with "
                            // N/A", which drops the label set by setadvancedModeText.
                            if (res.warrantyType == 0 || res.warrantyType == 1 || res.warrantyType == 2 || res.warrantyType == 3 || res.warrantyType == 8)
                                BatteryWarrantyIdDesc = BatteryWarrantyIdDesc + " REOOW";
                            else
                                BatteryWarrantyIdDesc = " N/A";
                        }

                        // Shown for every code in these ranges, whichever text was built.
                        BatteryWarrantyIdVisibility = Visibility.Visible;

                    }
                    break;
            }

        }
        public void BatteryButtonCommandHandler(object sender)
        {
        }

        /// <summary>
        /// Handler for the first slot's lnk1 command; index 0 selects the first entry of
        /// HCSettings.Results.
        /// </summary>
        private void lnk1Bat1_Click(Object sender)
        {
            BuyOrSupport(0);
        }
        /// <summary>
        /// Acts on HCSettings.Results[index], not on the result given to the constructor, so both
        /// must carry the same code for the click to match the displayed status. Every failure,
        /// including an index past the end of the list, is swallowed, and the click does nothing.
        /// </summary>
        private void BuyOrSupport(int index)
        {
            try
            {
                String AslLangShort = HCSettings.getAslLanguage();
                AslLangShort = AslLangShort.ToLower();

                // The language must contain a hyphen. For "en-US", lowered to "en-us", lang is
                // "en" and country is "us". Without a hyphen IndexOf returns -1, Substring throws,
                // and no page is launched.
                String lang = AslLangShort.Substring(0, AslLangShort.IndexOf("-"));
                String country = AslLangShort.Substring(AslLangShort.LastIndexOf("-") + 1);
                String bpn = HCSettings.getProductInfo();
                BCResults r = HCSettings.Results[index];
                // Codes with no case here, such as the calibration codes, 0x90 to 0x95 or 0x05,
                // fall through, and nothing opens.
                switch (r.testResultCode)
                {
                    case 0x00: //No Issue
                    case 0x01:
                    case 0x02:
                    case 0x03:
                    case 0x04:
                        HCSettings.LaunchPSGRedirector("PRITEVELPowerAcc");
                        break;
                    case 0x30: // Swollen
                    case 0x31:
                    case 0x32:
                    case 0x33:
                    case 0x34:
                    // Weak and very weak share one branch: in warranty they go to the support
                    // flow, otherwise to the replacement redirect.
                    case 0x70:
                    case 0x71:
                    case 0x72:
                    case 0x73:
                    case 0x74:
                        if (HCSettings.inWarranty(r))
                        {
                            HPInwarrantySupport(r);
                        }
                        else
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELReplaceBatt");
                        }
                        break;

                    case 0x40: // Swollen
                    case 0x41:
                    case 0x42:
                    case 0x43:
                    case 0x44:
                    case 0x45:
                    case 0x46:
                    case 0x47:
                        if (HCSettings.inWarranty(r))
                        {
                            HPInwarrantySupport(r);
                        }
                        else
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELReplaceBatt");
                        }
                        break;
                    case 0x60: // No Battery
                        // A missing battery launches the second-battery page only for the second
                        // slot, index 1.
                        if (index == 1)
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELBuy2ndBatt");
                            break;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Opens the page CheckEAS found when both the freshly computed ID and easUrl are
        /// non-empty. Every other path, no network included, falls back to LaunchHPSFToContact.
        /// easUrl is empty whenever CheckEAS did not send or failed, for example in advanced mode
        /// or when the network was down at construction time.
        /// </summary>
        private void HPInwarrantySupport(BCResults res)
        {
            if (AppProperties.SharedCommon.IsNetworkAvailable)
            {
                {
                    ushort op = 1537;
                    if (res.deviceInstance == 1)
                        op = 1538;
                    string warrantyId = HCSettings.getWarrantyID(op,
                            (ushort)HCSettings.WarrantyStartDate.Year,
                            (ushort)HCSettings.WarrantyStartDate.Month,
                            (ushort)HCSettings.WarrantyStartDate.Day);

                    if (!string.IsNullOrEmpty(warrantyId) && !string.IsNullOrEmpty(easUrl))
                    {
                        OpenEAS(warrantyId, HCSettings.pNumber);
                        return;
                    }
                }

                HCSettings.LaunchHPSFToContact();
            }
            else
            {
                HCSettings.LaunchHPSFToContact();
            }
            return;
        }

        /// <summary>
        /// Opens easUrl through Process.Start, which leaves the choice of handler for the URL to
        /// the shell. Failures are only logged, and only in debug mode.
        /// </summary>
        private void OpenEAS(string failureId, string productNumber)
        {
            try
            {
                Process.Start(easUrl);
            }
            catch(Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(@"Battery:: OpenEAS: Error: " + ex.Message, DebugLog.IndentType.NONE);
            }
        }

        /// <summary>
        /// Asks the remote service for a support page for this failure and stores its address in
        /// easUrl. It sends only when the network is up, the battery is in warranty, advanced mode
        /// is off and getWarrantyID returns a non-empty ID. Any failure leaves returnUrl empty, so
        /// easUrl is cleared and a later click falls back to the contact flow.
        /// </summary>
        private void CheckEAS(BCResults res)
        {
            // Starts empty and is copied to easUrl after both try blocks, so every exit path
            // stores either a checked URL or an empty string.
            string returnUrl = string.Empty;

            try
            {

                if (AppProperties.SharedCommon.IsNetworkAvailable && HCSettings.inWarranty(res) && !advancedMode)
                {
                    ushort op = 1537;
                    if (res.deviceInstance == 1)
                        op = 1538;
                    string failureId = HCSettings.getWarrantyID(op, (ushort)HCSettings.WarrantyStartDate.Year,
                            (ushort)HCSettings.WarrantyStartDate.Month, (ushort)HCSettings.WarrantyStartDate.Day);


                    if (!string.IsNullOrEmpty(failureId))
                    {

                        string baseAddress = string.Empty;
                        // In debug mode only, a non-empty EASServer value under a test registry
                        // key overrides the server address; the key path puts set64BitPath() right
                        // after Software\\.
                        if (DebugLog.IsDebug)
                        {
                            RegistryKey testKey = Registry.LocalMachine.OpenSubKey("Software\\" + HCSettings.set64BitPath() + "Velvito-Packard\\HPSATest");
                            if (testKey != null)
                                baseAddress = testKey.GetValue("EASServer", "").ToString();
                        }

                        // The base address must end with a slash, because GetNextPage is appended
                        // directly: a base ending in "/v1/" becomes ".../v1/GetNextPage".
                        if (string.IsNullOrEmpty(baseAddress))
                            baseAddress = "https://eas-api.service.example/v1/";

                        baseAddress += "GetNextPage";

                        // ServicePointManager is process-wide, so this protocol setting also
                        // applies to later requests made anywhere in the process.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        HttpWebRequest request = WebRequest.Create(baseAddress) as HttpWebRequest;
                        // The callback is attached to this request only; the result of
                        // ServerCertificateValidationScope.ValidateSSLCertificate decides whether
                        // the connection is accepted.
                        request.ServerCertificateValidationCallback += 
                            ( (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => 
                                {
                                    return new ServerCertificateValidationScope().ValidateSSLCertificate(sender, certificate, chain, sslPolicyErrors);
                                });
                        // With KeepAlive false the connection is closed after this single POST
                        // instead of being pooled.
                        request.KeepAlive = false;
                        request.Proxy = WebRequest.DefaultWebProxy;
                        request.Method = "POST";
                        request.ContentType = "application/json";

                        string apiKey = "<EAS_API_KEY>";

                        // The key is sent in the x-api-key header of each request.
                        request.Headers.Add("x-api-key", apiKey);

                        // GetUserInfo returns JSON members without braces, or an empty string. The
                        // body adds the trailing comma only when the fragment is non-empty.
                        string userDetails = GetUserInfo();
                        string productNo = HCSettings.pNumber;
                        // The body is built by concatenation. A product number is cut at its first
                        // '#' when that sits past position 0, so "ABC123#XYZ" becomes "ABC123"
                        // while "#ABC" stays whole. originId is a fresh GUID per call. Only the
                        // user fragment is JSON-escaped; the other values go in as raw text, so
                        // the body stays valid JSON only while they hold no quote or backslash. A
                        // missing CurrentVersion key makes Registry.GetValue return null, ToString
                        // throws, and easUrl ends empty.
                        var postData = "{  \"SessionId\": 0,\"UseCase\": \"HPSA8\",\"Context\": \"FailureId\",\"FromPage\": \"INI\",\"LanguageCode\": \"" + HCSettings.getAslLanguage() + "\",\"UserState\": \"A\",\"EntryGroup\":{\"failureId\":\"" + failureId
                                + "\",\"productNo\":\"" + (productNo.IndexOf('#') > 0 ? productNo.Substring(0, productNo.IndexOf('#')) : productNo) + "\",\"userCountryCode\":\"" + HCSettings.GetOOBECountryCode() + "\",\"origin\":\"BatteryCheck\",\"originId\":\"" + Guid.NewGuid()
                                + "\"," + (string.IsNullOrEmpty(userDetails) ? "" : userDetails + ",")
                                + "\"diagVersion\":\"" + Assembly.GetExecutingAssembly().GetName().Version + "\",\"OSversion\":\""
                                + Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "").ToString()
                                + "\",\"OSBuild\":\"" + Environment.OSVersion.Version.ToString()
                                + "\"}}";

                        // In debug mode the whole body, including any user details, is written to
                        // the debug log.
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage(@"Battery:: CheckEAS: Json Post: " + postData, DebugLog.IndentType.NONE);

                        var data = Encoding.UTF8.GetBytes(postData);

                        // ContentLength counts UTF-8 bytes, not characters, so an "é" in a name
                        // adds two bytes.
                        request.ContentLength = data.Length;

                        try
                        {
                            // The body is written and its stream closed before GetResponse.
                            // GetResponse throws WebException for HTTP error statuses, which the
                            // catch below handles.
                            using (var stream = request.GetRequestStream())
                            {
                                stream.Write(data, 0, data.Length);
                            }

                            using (Stream responseStream = request.GetResponse().GetResponseStream())
                            {
                                string text = new StreamReader(responseStream, Encoding.UTF8).ReadToEnd();
                                if (DebugLog.IsDebug)
                                    DebugLog.LogDebugMessage(@"Battery:: CheckEAS: Json Responsed: " + text, DebugLog.IndentType.NONE);

                                if (!string.IsNullOrEmpty(text))
                                {
                                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                                    // The response must be an object with a "sections" array whose
                                    // first element has a "Url" key. A missing key, an empty array
                                    // or any other shape throws a non-web exception; the outer
                                    // catch takes it and easUrl stays empty.
                                    var sections = (object[])(serializer.DeserializeObject(text) as Dictionary<string, Object>)["sections"];
                                    string pageUrl = ((sections[0] as Dictionary<string, object>)["Url"]).ToString();
                                    Uri pageUri;
                                    // Only absolute http or https addresses are kept; an ftp URL
                                    // or a bare path with no scheme leaves returnUrl empty.
                                    if (Uri.TryCreate(pageUrl, UriKind.Absolute, out pageUri)
                                        && (pageUri.Scheme == Uri.UriSchemeHttps || pageUri.Scheme == Uri.UriSchemeHttp))
                                    {
                                        returnUrl = pageUrl;
                                    }
                                }
                            }
                        }
                        catch (WebException wex)
                        {
                            // An HTTP error status lands here. returnUrl stays empty, and the
                            // support button falls back to the contact flow. The error response is
                            // closed, which frees its connection.
                            if (wex.Response != null)
                                wex.Response.Close();
                        }

                        request = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer failures, such as a parse error or a missing registry key, are logged in
                // debug mode only.
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(@"Battery:: CheckEAS: Error: " + ex.Message, DebugLog.IndentType.NONE);
            }

            easUrl = returnUrl;
        }

        /// <summary>
        /// Returns the user's details as JSON members without braces, ready to splice into the
        /// request body. It returns an empty string if the profile file is missing or any expected
        /// key is absent. customerId keeps its JSON type: a number stays a number, text is quoted.
        /// </summary>
        private string GetUserInfo()
        {
            string result = string.Empty;
            try
            {
                // The profile file sits under the user's local application data folder. If it is
                // missing, the method returns empty without invoking the service.
                string profilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Hewlett-Packard\HP Support Framework\Profile\Profile.json";
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(@"Battery:: GetUserInfo: Profile file: " + profilePath, DebugLog.IndentType.NONE);

                if (File.Exists(profilePath))
                {
                    string smAssembly = "HP.SupportFramework.ServiceManager";
                    string smClass = "HP.SupportFramework.ServiceManager.Interfaces.ServiceInterface";

                    // The service class is reached through DynamicInvoke by assembly and type
                    // name: first its static Instance, then DecryptFile on that instance with the
                    // profile path. The decrypted text is expected to be JSON.
                    object smInstance = DynamicInvoke.Invoke(smAssembly, smClass, "Instance", null, null, false, false);

                    string contents = (string)DynamicInvoke.Invoke(smAssembly, smClass, "DecryptFile", new string[] { profilePath }, smInstance, true, false);

                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var userInfo = serializer.DeserializeObject(contents) as Dictionary<string, object>;

                    // Every lookup indexes the dictionary directly. A missing key throws, and the
                    // catch returns an empty string, not a partial fragment.
                    // Each value is written as JSON, so quotes and backslashes are escaped.
                    string customerId = serializer.Serialize((userInfo["Credentials"] as Dictionary<string, object>)["CustomerId"]);

                    var customerProfile = userInfo["CustomerProfileObject"] as Dictionary<string, object>;
                    // ToString before Serialize makes these three values JSON strings whatever
                    // their stored type; a null value throws, and the method returns empty. A
                    // double quote inside a name is written as backslash-quote.
                    string firstName = serializer.Serialize(customerProfile["FirstName"].ToString());
                    string lastName = serializer.Serialize(customerProfile["LastName"].ToString());
                    string email = serializer.Serialize(customerProfile["EmailAddress"].ToString());

                    // Result shape with a numeric CustomerId:
                    // "firstName":"A","lastName":"B","email":"C","customerId":42.
                    result = "\"firstName\":" + firstName + ",\"lastName\":" + lastName + ",\"email\":" + email + ",\"customerId\":" + customerId;
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(@"Battery:: CheckEAS: Error: " + ex.Message, DebugLog.IndentType.NONE);
            }

            return result;
        }
        /// <summary>
        /// Handler for the first slot's calibration command. A failure while the folder is resolved
        /// is swallowed, and nothing opens.
        /// </summary>
        private void lnk2Bat1_Click(Object sender)
        {
            try
            {
                String appPath = HCSettings.getAppPath();
                // The app path must contain "JalvoZa". If it does not, IndexOf returns -1,
                // Substring throws, and nothing opens. For example, "\"C:\\App\\JalvoZa.exe\""
                // becomes "C:\\App\\" after the quote is replaced and trimmed, and "Content" is
                // appended to it.
                String appFolder = appPath.Substring(0, appPath.IndexOf("JalvoZa"));
                appFolder = appFolder.Replace('"', ' ');
                appFolder = appFolder.Trim();

                try
                {
                    // calibration values 1 to 4 map to Calibrate0 to Calibrate3, so 3 opens
                    // Calibrate2. Any other value, and any exception from this switch, such as an
                    // empty Results list, opens Calibrate0.
                    switch (HCSettings.Results[0].calibration)
                    {
                        case 1:
                            HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                            break;
                        case 2:
                            HCSettings.launchSolutionViewer("Calibrate1", appFolder + "Content");
                            break;
                        case 3:
                            HCSettings.launchSolutionViewer("Calibrate2", appFolder + "Content");
                            break;
                        case 4:
                            HCSettings.launchSolutionViewer("Calibrate3", appFolder + "Content");
                            break;
                        default:
                            HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                            break;
                    }
                }
                catch
                {
                    // If this second launch also throws, the outer catch swallows it.
                    HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                }

            }
            catch
            {
            }
        }
        private void lnk1Bat2_Click(Object sender)
        {
            BuyOrSupport(1);
        }
        /// <summary>
        /// Works like lnk2Bat1_Click but reads HCSettings.Results[1]; the app path must contain the
        /// same marker, or nothing opens.
        /// </summary>
        private void lnk2Bat2_Click(Object sender)
        {
            try
            {
                String appPath = HCSettings.getAppPath();
                String appFolder = appPath.Substring(0, appPath.IndexOf("JalvoZa"));
                appFolder = appFolder.Replace('"', ' ');
                appFolder = appFolder.Trim();

                try
                {
                    switch (HCSettings.Results[1].calibration)
                    {
                        case 1:
                            HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                            break;
                        case 2:
                            HCSettings.launchSolutionViewer("Calibrate1", appFolder + "Content");
                            break;
                        case 3:
                            HCSettings.launchSolutionViewer("Calibrate2", appFolder + "Content");
                            break;
                        case 4:
                            HCSettings.launchSolutionViewer("Calibrate3", appFolder + "Content");
                            break;
                        default:
                            HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                            break;
                    }
                }
                catch
                {
                    HCSettings.launchSolutionViewer("Calibrate0", appFolder + "Content");
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// False until the constructor reads the application property. setLinkMessage,
        /// setWarrantyMessage and CheckEAS all branch on it, so it must be set before they run.
        /// </summary>
        bool advancedMode = false;
        /// <summary>
        /// Has no initializer, so it starts at Visibility.Visible. Only the advanced path and the
        /// constructor's catch assign it.
        /// </summary>
        private Visibility advancemodevisibility;
        public Visibility AdvanceModeVisibility
        {
            get
            {
                return advancemodevisibility;
            }
            set
            {
                advancemodevisibility = value;
                OnPropertyChanged("AdvanceModeVisibility");
            }
        }

        /// <summary>
        /// Starts Collapsed and is set only in advanced mode or by the constructor's catch. In
        /// basic mode with no error, both panel flags keep their initial values.
        /// </summary>
        private Visibility basicmodevisibility = Visibility.Collapsed;
        public Visibility BasicModeVisibility
        {
            get
            {
                return basicmodevisibility;
            }
            set
            {
                basicmodevisibility = value;
                OnPropertyChanged("BasicModeVisibility");
            }
        }

        /// <summary>
        /// Assigned only when advanced mode is on; otherwise the charge area stays Collapsed.
        /// </summary>
        private Visibility battery1chargevisibility = Visibility.Collapsed;
        public Visibility Battery1ChargeVisibility
        {
            get
            {
                return battery1chargevisibility;
            }
            set
            {
                battery1chargevisibility = value;
                OnPropertyChanged("Battery1ChargeVisibility");
            }
        }


        /// <summary>
        /// Fills the txtSvc1 detail properties and, through setWarrantyMessage, the failure-ID line
        /// for choice 1 or 2; any other choice does nothing. Both choices run only for codes in the
        /// constructor's valid range. Choice 1 fills the fields even for -99999 but then skips the
        /// charge percentage, while choice 2 skips everything for -99999. AC power becomes a
        /// translated yes or no for choice 1 but stays raw text for choice 2. Exceptions are
        /// swallowed, so the remaining fields keep their previous values.
        /// </summary>
        public void setadvancedModeText( int choice, BCResults res)
        {
            try
            {
                if (choice == 1)
                {
                    if ((res.testResultCode < 0x60) || ((res.testResultCode >= 0x70) && (res.testResultCode < 0x80)))
                    {
                        // An age of -1 shows as N/A below.
                        int batteryAge = HCSettings.getBatteryAge(res);

                        // Within the valid range the code is always below 0x90, so only the -99999
                        // test matters. When it fails, txtChargeCapacityValue stays empty and the
                        // full-charge line ends in "()".
                        if ((res.testResultCode < 0x90) && (res.testResultCode != -99999))
                        {
                            // Math.Round rounds halves to even, so 87.5 shows "88%" and 86.5 shows
                            // "86%".
                            txtChargeCapacityValue = (Math.Round(res.chargeCapacity)) + "%";
                        }


                        // Types 0 to 3 show their own number, type 8 also shows 3, and -99999 or
                        // any other type shows NA.
                        if (res.warrantyType == 0)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 0";
                        }
                        else if (res.warrantyType == 1)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 1";
                        }
                        else if (res.warrantyType == 2)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 2";
                        }
                        else if (res.warrantyType == 3)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                        }
                        else if (res.warrantyType == 8)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                        }
                        else if (res.warrantyType == -99999)
                        {
                            txtSvc1WarrantyLength = "NA";
                        }
                        else
                        {
                            txtSvc1WarrantyLength = "NA";
                        }

                        // A design count of -99999 shows only the current count; otherwise both
                        // are shown, for example "312 / 1000" after the label.
                        if (setAdvancedValue(res.DesignCycleCount, false) == "NA")
                        {
                            txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " +
                                                setAdvancedValue(res.cycleCount, false);
                        }
                        else
                        {
                            txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " +
                                                setAdvancedValue(res.cycleCount, false) + " / " +
                                                setAdvancedValue(res.DesignCycleCount, false);
                        }

                        txtSvc1Manufacturer = HCSettings.getResourceTranslation("strSvcManufacturer") + " " + setAdvancedValue(res.manufacturerName);

                        if (batteryAge == -1)
                            txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " N/A";
                        else
                            txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " " + batteryAge + " " + HCSettings.getResourceTranslation("unitDays");

                        txtSvc1SerialNumber = HCSettings.getResourceTranslation("strSvcSerialNumber") + " " + setAdvancedValue(res.serialNumber);

                        txtSvc1Temperature = HCSettings.getResourceTranslation("strSvcTemperature") + " " +
                                             setAdvancedValue(res.temperature, HCSettings.getResourceTranslation("unitDegrees"));
                        txtSvc1DesignCapacity = HCSettings.getResourceTranslation("strSvcDesignCapacity") + " " + setAdvancedValue(res.designCapacity, HCSettings.getResourceTranslation("unitmAH"));

                        // Reads txtChargeCapacityValue, so that has to be set first. For example,
                        // 4200 with the translated unit and a charge of 87.4 gives "4200 <unit>
                        // (87%)".
                        txtSvc1FullChargeCapacity = HCSettings.getResourceTranslation("strSvcFullChargeCapacity") + " " + setAdvancedValue(res.fullChargeCapacity, HCSettings.getResourceTranslation("unitmAH")) + " (" + txtChargeCapacityValue + ")";

                        txtSvc1RemainingCapacity = HCSettings.getResourceTranslation("strSvcRemainingCapacity") + " " + setAdvancedValue(res.remainingCapacity, HCSettings.getResourceTranslation("unitmAH"));

                        // Resets the failure-ID line to its label. setWarrantyMessage at the end
                        // appends its token to this, so the reset must come first.
                        BatteryWarrantyIdDesc = HCSettings.getResourceTranslation("strFailureID");
                        // Current is an integer with -99999 for a missing reading; the voltage
                        // lines use the string overload, where null or empty means missing.
                        txtSvc1Current = HCSettings.getResourceTranslation("strSvcCurrent") + " " + setAdvancedValue(res.current, false, HCSettings.getResourceTranslation("unitmA"));
                        txtSvc1TerminalVoltage = HCSettings.getResourceTranslation("strSvcTerminalVoltage") + " " + setAdvancedValue(res.voltage, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1DesignVoltage = HCSettings.getResourceTranslation("strSvcDesignVoltage") + " " + setAdvancedValue(res.designVoltage, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage1 = HCSettings.getResourceTranslation("strSvcCellVoltage1") + " " + setAdvancedValue(res.cellVoltage1, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage2 = HCSettings.getResourceTranslation("strSvcCellVoltage2") + " " + setAdvancedValue(res.cellVoltage2, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage3 = HCSettings.getResourceTranslation("strSvcCellVoltage3") + " " + setAdvancedValue(res.cellVoltage3, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage4 = HCSettings.getResourceTranslation("strSvcCellVoltage4") + " " + setAdvancedValue(res.cellVoltage4, HCSettings.getResourceTranslation("unitmV"));
                        // Status is shown in uppercase hex without a prefix, so 224 shows "E0".
                        txtSvc1Status = HCSettings.getResourceTranslation("strSvcStatus") + " " + setAdvancedValue(res.batteryStatus, true);

                        // acPowerOn must be non-null. A null throws here, and the catch leaves the
                        // assembly number and the failure-ID line unset.
                        if (res.acPowerOn.ToLower() == "true")
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + HCSettings.getResourceTranslation("COMMON_Yes");
                        else
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + HCSettings.getResourceTranslation("COMMON_No");
                        // setCTValue hides any value that does not start with "6".
                        txtSvc1AssemblyNumber = HCSettings.getResourceTranslation("strCTNumber") + " " + setCTValue(res.batteryCTNumber);
                        setWarrantyMessage(res);

                    }

                }
                if (choice == 2)
                {
                    if ((res.testResultCode < 0x60) || ((res.testResultCode >= 0x70) && (res.testResultCode < 0x80)))
                    {
                        // show battery details
                        if (res.testResultCode != -99999)
                        {
                            // For choice 2 the -99999 check guards the whole block,
                            // setWarrantyMessage included.
                            int batteryAge = HCSettings.getBatteryAge(res);

                            txtChargeCapacityValue = (Math.Round(res.chargeCapacity)) + "%";

                            if (res.warrantyType == 0)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 0";
                            }
                            else if (res.warrantyType == 1)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 1";
                            }
                            else if (res.warrantyType == 2)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 2";
                            }
                            else if (res.warrantyType == 3)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                            }
                            else if (res.warrantyType == 8)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                            }
                            else if (res.warrantyType == -99999)
                            {
                                txtSvc1WarrantyLength = "NA";
                            }
                            else
                            {
                                txtSvc1WarrantyLength = "NA";
                            }

                            if (setAdvancedValue(res.DesignCycleCount, false) == "NA")
                            {
                                txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " +
                                                    setAdvancedValue(res.cycleCount, false);
                            }
                            else
                            {
                                txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " +
                                                    setAdvancedValue(res.cycleCount, false) + " / " +
                                                    setAdvancedValue(res.DesignCycleCount, false);
                            }

                            txtSvc1Manufacturer = HCSettings.getResourceTranslation("strSvcManufacturer") + " " + setAdvancedValue(res.manufacturerName);

                            if (batteryAge == -1)
                                txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " N/A";
                            else
                                txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " " + batteryAge + " " + HCSettings.getResourceTranslation("unitDays");
                            txtSvc1SerialNumber = HCSettings.getResourceTranslation("strSvcSerialNumber") + " " + setAdvancedValue(res.serialNumber);
                            txtSvc1Temperature = HCSettings.getResourceTranslation("strSvcTemperature") + " " +
                                                 setAdvancedValue(res.temperature, HCSettings.getResourceTranslation("unitDegrees"));
                            txtSvc1DesignCapacity = HCSettings.getResourceTranslation("strSvcDesignCapacity") + " " + setAdvancedValue(res.designCapacity, HCSettings.getResourceTranslation("unitmAH"));

                            txtSvc1FullChargeCapacity = HCSettings.getResourceTranslation("strSvcFullChargeCapacity") + " " + setAdvancedValue(res.fullChargeCapacity, HCSettings.getResourceTranslation("unitmAH")) + " (" + txtChargeCapacityValue + ")";

                            txtSvc1RemainingCapacity = HCSettings.getResourceTranslation("strSvcRemainingCapacity") + " " + setAdvancedValue(res.remainingCapacity, HCSettings.getResourceTranslation("unitmAH"));

                            BatteryWarrantyIdDesc = HCSettings.getResourceTranslation("strFailureID");
                            txtSvc1Current = HCSettings.getResourceTranslation("strSvcCurrent") + " " + setAdvancedValue(res.current, false, HCSettings.getResourceTranslation("unitmA"));
                            txtSvc1TerminalVoltage = HCSettings.getResourceTranslation("strSvcTerminalVoltage") + " " + setAdvancedValue(res.voltage, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1DesignVoltage = HCSettings.getResourceTranslation("strSvcDesignVoltage") + " " + setAdvancedValue(res.designVoltage, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage1 = HCSettings.getResourceTranslation("strSvcCellVoltage1") + " " + setAdvancedValue(res.cellVoltage1, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage2 = HCSettings.getResourceTranslation("strSvcCellVoltage2") + " " + setAdvancedValue(res.cellVoltage2, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage3 = HCSettings.getResourceTranslation("strSvcCellVoltage3") + " " + setAdvancedValue(res.cellVoltage3, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage4 = HCSettings.getResourceTranslation("strSvcCellVoltage4") + " " + setAdvancedValue(res.cellVoltage4, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1Status = HCSettings.getResourceTranslation("strSvcStatus") + " " + setAdvancedValue(res.batteryStatus, true);
                            // Shows acPowerOn as raw text, or NA when it is null or empty, instead
                            // of translating it.
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + setAdvancedValue(res.acPowerOn);

                            txtSvc1AssemblyNumber = HCSettings.getResourceTranslation("strCTNumber") + " " + setCTValue(res.batteryCTNumber);
                            setWarrantyMessage(res);
                        }
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Null or empty becomes NA; otherwise the value, a space and the unit, so "11400" with
        /// "mV" gives "11400 mV".
        /// </summary>
        private string setAdvancedValue(string value, string units)
        {
            if (value == null || value == "")
            {
                return "NA";
            }
            else
            {
                return value + " " + units;
            }
        }
        /// <summary>
        /// Same NA rule, with no unit appended.
        /// </summary>
        private string setAdvancedValue(string value)
        {
            if (value == null || value == "")
            {
                return "NA";
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// Only values that start with "6" are shown. Null, empty or any other start gives "N/A",
        /// written with a slash, unlike the NA from the other helpers.
        /// </summary>
        private string setCTValue(string value)
        {
            if (value == null || !value.StartsWith("6"))
            {
                return "N/A";
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// -99999 marks a missing reading and becomes NA. Hex output is uppercase with no prefix,
        /// so 255 gives "FF".
        /// </summary>
        private string setAdvancedValue(int value, bool isHex)
        {
            if (value == -99999)
            {
                return "NA";
            }
            else
            {
                if (isHex)
                    return value.ToString("X");
                else
                    return value.ToString();
            }
        }
        /// <summary>
        /// Same as the two-argument form, with a space and the unit appended, so -1500 with "mA"
        /// gives "-1500 mA".
        /// </summary>
        private string setAdvancedValue(int value, bool isHex, string units)
        {
            if (value == -99999)
            {
                return "NA";
            }
            else
            {
                if (isHex)
                    return value.ToString("X") + " " + units;
                else
                    return value.ToString() + " " + units;
            }
        }


        private string testresulttext;

        public string TestResultText
        {
            get { return testresulttext; }
            set { testresulttext = value; }
        }

        private string batterydesctext;
        public string BatteryDescText
        {
            get { return batterydesctext; }
            set { batterydesctext = value; }
        }

        private string batterystatustext;
        public string BatteryStatusText
        {
            get { return batterystatustext; }
            set { batterystatustext = value; }
        }

        private string failurevalue;
        public string FailureValue
        {
            get { return failurevalue; }
            set { failurevalue = value; }
        }

        /// <summary>
        /// The constructor sets one of "ok", "poor", "fail" or "unknown"; the catch always uses
        /// "unknown".
        /// </summary>
        private string batteryresultview;
        public string BatteryResultView
        {
            get { return batteryresultview; }
            set { batteryresultview = value; }
        }

        /// <summary>
        /// Set to the constructor's battindex when that is above zero, otherwise left at 0.
        /// </summary>
        private int batteryindex;
        public int BatteryIndex
        {
            get { return batteryindex; }
            set { batteryindex = value; }
        }


        private string purchasebatterydesc;
        public string PurchaseBatteryDesc
        {
            get { return purchasebatterydesc; }
            set { purchasebatterydesc = value; }
        }

        /// <summary>
        /// Built by setadvancedModeText and setWarrantyMessage. It stays null in basic mode unless
        /// setWarrantyMessage runs for a replace code.
        /// </summary>
        private string batterywarrantyiddesc;
        public string BatteryWarrantyIdDesc
        {
            get { return batterywarrantyiddesc; }
            set { batterywarrantyiddesc = value; }
        }

        private string batteryindexdesc;
        public string BatteryIndexDesc
        {
            get { return batteryindexdesc; }
            set { batteryindexdesc = value; }
        }

        /// <summary>
        /// Like the other txtSvc1 properties below, it starts empty and raises change notification;
        /// setadvancedModeText fills them for either choice.
        /// </summary>
        private string txtsvc1warrantylength = string.Empty;

        public string txtSvc1WarrantyLength
        {
            get { return txtsvc1warrantylength; }
            set
            {
                txtsvc1warrantylength = value;
                OnPropertyChanged("txtSvc1WarrantyLength");
            }
        }

        private string txtsvc1terminalvoltage = string.Empty;

        public string txtSvc1TerminalVoltage
        {
            get { return txtsvc1terminalvoltage; }
            set
            {
                txtsvc1terminalvoltage = value;
                OnPropertyChanged("txtSvc1TerminalVoltage");
            }
        }

        private string txtsvc1cyclecount = string.Empty;

        public string txtSvc1CycleCount
        {
            get { return txtsvc1cyclecount; }
            set
            {
                txtsvc1cyclecount = value;
                OnPropertyChanged("txtSvc1CycleCount");
            }
        }

        private string txtsvc1designvoltage = string.Empty;

        public string txtSvc1DesignVoltage
        {
            get { return txtsvc1designvoltage; }
            set
            {
                txtsvc1designvoltage = value;
                OnPropertyChanged("txtSvc1DesignVoltage");
            }
        }

        private string txtsvc1manufacturer = string.Empty;

        public string txtSvc1Manufacturer
        {
            get { return txtsvc1manufacturer; }
            set
            {
                txtsvc1manufacturer = value;
                OnPropertyChanged("txtSvc1Manufacturer");
            }
        }

        private string txtsvc1cellvoltage1 = string.Empty;

        public string txtSvc1CellVoltage1
        {
            get { return txtsvc1cellvoltage1; }
            set
            {
                txtsvc1cellvoltage1 = value;
                OnPropertyChanged("txtSvc1CellVoltage1");
            }
        }

        private string txtsvc1mfgDate = string.Empty;

        public string txtSvc1MfgDate
        {
            get { return txtsvc1mfgDate; }
            set
            {
                txtsvc1mfgDate = value;
                OnPropertyChanged("txtSvc1MfgDate");
            }
        }

        private string txtsvc1cellVoltage2 = string.Empty;

        public string txtSvc1CellVoltage2
        {
            get { return txtsvc1cellVoltage2; }
            set
            {
                txtsvc1cellVoltage2 = value;
                OnPropertyChanged("txtSvc1CellVoltage2");
            }
        }

        private string txtsvc1serialnumber = string.Empty;

        public string txtSvc1SerialNumber
        {
            get { return txtsvc1serialnumber; }
            set
            {
                txtsvc1serialnumber = value;
                OnPropertyChanged("txtSvc1SerialNumber");
            }
        }

        private string txtsvc1cellvoltage3 = string.Empty;

        public string txtSvc1CellVoltage3
        {
            get { return txtsvc1cellvoltage3; }
            set
            {
                txtsvc1cellvoltage3 = value;
                OnPropertyChanged("txtSvc1CellVoltage3");
            }
        }

        private string txtsvc1temperature = string.Empty;

        public string txtSvc1Temperature
        {
            get { return txtsvc1temperature; }
            set
            {
                txtsvc1temperature = value;
                OnPropertyChanged("txtSvc1Temperature");
            }
        }

        private string txtsvc1cellvoltage4 = string.Empty;

        public string txtSvc1CellVoltage4
        {
            get { return txtsvc1cellvoltage4; }
            set
            {
                txtsvc1cellvoltage4 = value;
                OnPropertyChanged("txtSvc1CellVoltage4");
            }
        }

        private string txtsvc1designcapacity = string.Empty;

        public string txtSvc1DesignCapacity
        {
            get { return txtsvc1designcapacity; }
            set
            {
                txtsvc1designcapacity = value;
                OnPropertyChanged("txtSvc1DesignCapacity");
            }
        }

        private string txtsvc1status = string.Empty;

        public string txtSvc1Status
        {
            get { return txtsvc1status; }
            set
            {
                txtsvc1status = value;
                OnPropertyChanged("txtSvc1Status");
            }
        }

        private string txtsvc1fullchargecapacity = string.Empty;

        public string txtSvc1FullChargeCapacity
        {
            get { return txtsvc1fullchargecapacity; }
            set
            {
                txtsvc1fullchargecapacity = value;
                OnPropertyChanged("txtSvc1FullChargeCapacity");
            }
        }

        private string txtsvc1acpower = string.Empty;

        public string txtSvc1ACPower
        {
            get { return txtsvc1acpower; }
            set
            {
                txtsvc1acpower = value;
                OnPropertyChanged("txtSvc1ACPower");
            }
        }

        private string txtsvc1remainingcapacity = string.Empty;
        public string txtSvc1RemainingCapacity
        {
            get { return txtsvc1remainingcapacity; }
            set
            {
                txtsvc1remainingcapacity = value;
                OnPropertyChanged("txtSvc1RemainingCapacity");
            }
        }

        private string txtsvc1assemblynumber = string.Empty;
        public string txtSvc1AssemblyNumber
        {
            get { return txtsvc1assemblynumber; }
            set
            {
                txtsvc1assemblynumber = value;
                OnPropertyChanged("txtSvc1AssemblyNumber");
            }
        }

        private string txtsvc1current = string.Empty;

        public string txtSvc1Current
        {
            get { return txtsvc1current; }
            set
            {
                txtsvc1current = value;
                OnPropertyChanged("txtSvc1Current");
            }
        }

        /// <summary>
        /// Holds text such as "87%"; the full-charge capacity line reads it back.
        /// </summary>
        private string txtchargecapacityvalue = string.Empty;
        public string txtChargeCapacityValue
        {
            get { return txtchargecapacityvalue; }
            set
            {
                txtchargecapacityvalue = value;
                OnPropertyChanged("txtChargeCapacityValue");
            }
        }

        /// <summary>
        /// Filled lazily: while the field is null or empty, the getter loads the GLB_ClickToCopy
        /// translation. Setting an empty string therefore makes the next read translate again. The
        /// getter raises no notification.
        /// </summary>
        private string clippableitemtip;
        public string ClippableItemtip
        {
            get
            {
                if (string.IsNullOrEmpty(clippableitemtip))
                    clippableitemtip = Translations.Instance.GetTranslationFromKey(@"GLB_ClickToCopy");
                return clippableitemtip;
            }
            set
            {
                clippableitemtip = value;
                OnPropertyChanged("ClippableItemtip");
            }
        }

        /// <summary>
        /// The getter calls BatteryHandlers.GetBatteryChargeStatus on every read and overwrites the
        /// field, so any value given to the setter is replaced on the next read. The setter's
        /// notification only prompts bindings to read again.
        /// </summary>
        private string batterychargetext;
        public string BatteryChargeText
        {
            get
            {
                batterychargetext = BatteryHandlers.GetBatteryChargeStatus();
                return batterychargetext;
            }
            set
            {
                batterychargetext = value;
                OnPropertyChanged("BatteryChargeText");
            }
        }

        /// <summary>
        /// Assigned once in the constructor. It stays null for the unknown range, for indexes other
        /// than 1 and 2, and when the constructor returns early or an exception hits before the
        /// assignment.
        /// </summary>
        public ICommand BatteryButtonCommand
        {
            get;
            set;
        }
    }
}
