/*
 * Lets the user view and switch the device's IPv4 setup between DHCP and a fixed address, kept as
 * values under one registry key built from HKEY_LOCAL_MACHINE and Constants.WirelessNetworkSubKey.
 * The constructor reads EnableDHCP into the check box and m_UsingStaticIp, and Load then centres
 * the form and fills the address labels, either from the registry or from the live adapter. One
 * KeyDown handler serves the form and every button and check box, and it dispatches by key and by
 * button Tag. Edits go into the labels through a modal Keyboard dialog and touch the registry only
 * when Apply runs. DoApply copies the labels into the static cache fields, and the UseStaticIP
 * setter then writes those fields to the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.WindowsCE;
using OpenNETCF.Net;


namespace FenvaNix
{
	/// <summary>
	/// IpAddr Configuration: Simple screen to set IP address of device.
	/// </summary>
	public class IpAddr : System.Windows.Forms.Form
	{
		
        /// <summary>
        /// Root hive name that is joined with the subkey to make the full key path that
        /// Registry.GetValue and SetValue take.
        /// </summary>
        private const string userRoot = "HKEY_LOCAL_MACHINE";
        /// <summary>
        /// Written in place of each address when DHCP is chosen; the GetDefault* helpers treat it
        /// like a missing value and fall back to the Dhcp* values.
        /// </summary>
        const string ZERO_IP = "0.0.0.0";


        /// <summary>
        /// required for Form designer
        /// </summary>
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// access to main form class
        /// </summary>
        public SignHome oSignHome = null;
        
		
        /// <summary>
        /// Instance of caller
        /// </summary>
        public SettingsSelectForm oSettingsSelectForm = null;

        /// <summary>
        /// Keyboard entry string
        /// </summary>
        public string keyboard_entry = null;
        
        #region Constructor Variables

        private System.Windows.Forms.Button buttonIpAddress;
		private System.Windows.Forms.Label labelIpAddress;
		private System.Windows.Forms.Button buttonSubnetMask;
		private System.Windows.Forms.Label labelSubnetMask;
		private System.Windows.Forms.Button buttonDefaultGateway;
		private System.Windows.Forms.Label labelDefaultGateway;
		private System.Windows.Forms.Button buttonNetworkCardType;
		private System.Windows.Forms.Label labelNetworkCardType;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelStaticStatus;
        private System.Windows.Forms.CheckBox checkBoxToggleStaticIp;

        #endregion

        /// <summary>
        /// exit value as int
        /// </summary>
        private int m_ExitValue = 1;
        /// <summary>
        /// The mode as last read from or stored to the registry, not the live check box state;
        /// DoApply compares the two to decide what to write.
        /// </summary>
        private bool m_UsingStaticIp;

        private static bool m_IsError = false;
        /// <summary>
        /// Static caches shared by every instance; DoApply fills them from the labels, the
        /// UseStaticIP setter writes them out, and the getter empties them while in DHCP mode.
        /// </summary>
        private static string m_Static_Ip;
        private static string m_Subnet_Mask;
        private static string m_Default_Gateway;

        private static string subkey = Constants.WirelessNetworkSubKey;
        /// <summary>
        /// Full key path used by every registry call in this class, e.g. HKEY_LOCAL_MACHINE\
        /// followed by the configured subkey.
        /// </summary>
        private static string keyName = userRoot + "\\" + subkey;
        /// <summary>
        /// Adapter names that GetCurrentAdapter matches against, whichever of the two it finds
        /// first.
        /// </summary>
        private string ADAPTER_NAME = Constants.ADAPTER_NAME;
        private static string WIRED_ADAPTER_NAME = Constants.WIRED_ADAPTER_NAME;
        

		/// <summary>
		/// Keeps references to the settings form and main form, which the key handler needs for
		/// sounds, the volume dialog and returning to the main screen.
		/// </summary>
		public IpAddr(SettingsSelectForm oSettings, SignHome o)
		{
            this.oSignHome = o;
            this.oSettingsSelectForm = oSettings;

            // Controls must exist before Init runs, because Init sets the check box from the
            // registry.
            this.InitializeComponent();
            this.Init();
        }

        private void CenterForm()
		{
            // With an 800x600 screen and a form 592 wide and 498 high, the location works out to
            // (400-296, 300-249) = (104, 51).
            System.Windows.Forms.Screen sp = System.Windows.Forms.Screen.PrimaryScreen;
            System.Drawing.Rectangle r = sp.Bounds;
			int iScreenHeight = r.Height;
			int iScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

			this.Location = new Point((iScreenWidth/2) - (this.Width/2), (iScreenHeight/2) - (this.Height/2));
		}

        private void Init() 
		{
            // Creates EnableDHCP as 1 when it is absent, so the int cast below always has a value
            // to unbox.
            Object value = Registry.GetValue(keyName, "EnableDHCP", null);

            if (value == null)
            {
                // Set to "DHCP is enabled".
                Registry.SetValue(keyName, "EnableDHCP", 1, RegistryValueKind.DWord);
            }

            int enableDHCP = (int)Registry.GetValue(keyName, "EnableDHCP", 1);
            // Only 1 means DHCP here; any other stored value, 0 or otherwise, puts the form in
            // static mode.
            if (enableDHCP == 1)
            {
                // DHCP Set IP
                this.m_UsingStaticIp = false;
                this.checkBoxToggleStaticIp.Checked = false;
            }
            else
            {
                // Static IP
                this.m_UsingStaticIp = true;
                this.checkBoxToggleStaticIp.Checked = true;
            }
            
        }

        private void UpdateControls()
        {
            // Same guard as Init, so the int cast below does not fail on a fresh device.
            Object value = Registry.GetValue(keyName, "EnableDHCP", null);

            if (value == null)
            {
                // Set to "DHCP is enabled".
                Registry.SetValue(keyName, "EnableDHCP", 1, RegistryValueKind.DWord);
            }

            int enableDHCP = (int)Registry.GetValue(keyName, "EnableDHCP", 1);
            // Here only 0 counts as static; every other value takes the DHCP display branch.
            if (enableDHCP == 0)
            {
                // Static IP
                this.labelStaticStatus.Text = "Static IP: Yes";

                try
                {
                    // Static addresses are stored as MultiString values, so each reads back as a
                    // string array and only its first entry is shown.
                    string[] sIpAddress = (string[])Registry.GetValue(keyName, "IpAddress", null);
                    string[] sSubnetMask = (string[])Registry.GetValue(keyName, "Subnetmask", null);
                    string[] sDefaultGateway = (string[])Registry.GetValue(keyName, "DefaultGateway", null);

                    // When any of the three values is missing, its array is null and indexing
                    // throws; the catch logs it, the labels keep their old text and the edit
                    // buttons are not enabled.
                    this.labelIpAddress.Text = sIpAddress[0];
                    this.labelSubnetMask.Text = sSubnetMask[0];
                    this.labelDefaultGateway.Text = sDefaultGateway[0];

                    this.EnableButtons(true);
                }
                catch (Exception ex)
                {
                    Utility.Log("Exception in getting Static IP info " + ex.ToString());
                }
            }
            else
            {
                // DHCP Set IP
                this.labelStaticStatus.Text = "Static IP: No";

                // In DHCP mode the live adapter's current lease is preferred over the registry's
                // Dhcp* values.
                Adapter currentAdapter = GetCurrentAdapter();
                if (currentAdapter != null)
                {
                    this.labelIpAddress.Text = currentAdapter.CurrentIpAddress;
                    this.labelSubnetMask.Text = currentAdapter.CurrentSubnetMask;
                    this.labelDefaultGateway.Text = currentAdapter.Gateway;
                }
                else
                {
                    // Fallback when no matching adapter is found or adapter enumeration fails.
                    this.labelIpAddress.Text = (string)Registry.GetValue(keyName, "DhcpIPAddress", null);
                    this.labelSubnetMask.Text = (string)Registry.GetValue(keyName, "DhcpSubnetMask", null);
                    this.labelDefaultGateway.Text = (string)Registry.GetValue(keyName, "DhcpDefaultGateway", null);
                }

                // Addresses cannot be edited while DHCP is on.
                this.EnableButtons(false);
            }
        }

        private void IpAddr_Load(object sender, System.EventArgs e)
        {
            this.CenterForm();
            this.UpdateControls();
        }

        private void EnableButtons(bool bEnabled)
        {
            // Only the edit buttons change; Apply, Close and the check box stay usable in both
            // modes.
            this.buttonIpAddress.Enabled = bEnabled;
            this.buttonDefaultGateway.Enabled = bEnabled;
            this.buttonSubnetMask.Enabled = bEnabled;
            this.buttonNetworkCardType.Enabled = bEnabled;
            // For a PXA, bypass the ability to change the adapter type to "WiFi"
            // because even when you try to set it to ethernet, the subsequent commands to edit the wireless network
            // will fail (in Constants.cs - EDIT_NETWORK, NetworkUtility.cs -  EditAdapter).
            // There does not appear to be a way to set the network adapter type to ethernet only without using 
            // the GUI. 
            if (SignHome.IsPXA())
            {
                this.buttonNetworkCardType.Enabled = false;
                return;
            }
            this.buttonNetworkCardType.Enabled = bEnabled;
        }

        private void HandleToggleStaticIp()
        {
            // Unlike the check box key path, this writes EnableDHCP to the registry at once,
            // before Apply, and then reloads the labels for the chosen mode.
            if (!checkBoxToggleStaticIp.Checked)
            {
                try
                {

                    Registry.SetValue(keyName, "EnableDHCP", 1, RegistryValueKind.DWord);

                    this.labelIpAddress.Text = (string)Registry.GetValue(keyName, "DhcpIPAddress", null);
                    this.labelSubnetMask.Text = (string)Registry.GetValue(keyName, "DhcpSubnetMask", null);
                    this.labelDefaultGateway.Text = (string)Registry.GetValue(keyName, "DhcpDefaultGateway", null);

                    this.EnableButtons(false);
                }
                catch (Exception)
                {
                    Utility.Log("Failed to enable Static IP");
                }
            }
            else if (checkBoxToggleStaticIp.Checked)
            {
                // Set to "DHCP is disabled".
                try
                {
                    // EnableDHCP is already 0 by the time the static values are read, so a missing
                    // value still leaves static mode stored, and the empty catch leaves the labels
                    // unchanged.
                    Registry.SetValue(keyName, "EnableDHCP", 0, RegistryValueKind.DWord);

                    string[] sIpAddress = (string[])Registry.GetValue(keyName, "IpAddress", null);
                    string[] sSubnetMask = (string[])Registry.GetValue(keyName, "Subnetmask", null);
                    string[] sDefaultGateway = (string[])Registry.GetValue(keyName, "DefaultGateway", null);

                    this.labelIpAddress.Text = sIpAddress[0];
                    this.labelSubnetMask.Text = sSubnetMask[0];
                    this.labelDefaultGateway.Text = sDefaultGateway[0];

                    this.EnableButtons(true);
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Supplies the starting text for the IP address keyboard: the stored static address, or
        /// the DHCP address when the static one is missing or 0.0.0.0.
        /// </summary>
        private string GetDefaultIp()
        {
            string ipaddress = string.Empty;

            try
            {
                // The default of a one-element array holding null makes a missing value land in
                // the fallback branch; a value of another type makes the cast throw, so the method
                // returns an empty string.
                string ip = ((string[])Registry.GetValue(keyName, "IpAddress", new string[] { null }))[0];
                if (ip != null && !ip.Equals(ZERO_IP))
                {
                    ipaddress = ip;
                }
                else
                {
                    // The DHCP value is returned as read, so it is null when that value is also
                    // absent.
                    return (string)Registry.GetValue(keyName, "DhcpIPAddress", null);
                }
            }
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
                return string.Empty;
            }
            return ipaddress ;
        }

        /// <summary>
        /// Same lookup as GetDefaultIp, but for DefaultGateway with DhcpDefaultGateway as the
        /// fallback.
        /// </summary>
        private string GetDefaultGateway()
        {
            string gateway = string.Empty;
            try
            {
                string ip = ((string[])Registry.GetValue(keyName, "DefaultGateway", new string[] { null }))[0];

                if (ip != null && !ip.Equals(ZERO_IP))
                {
                    gateway = ip;
                }
                else
                {
                    gateway = (string)Registry.GetValue(keyName, "DhcpDefaultGateway", null);
                }
            }
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
                return string.Empty;
            }
            return gateway;
        }

        /// <summary>
        /// Same lookup as GetDefaultIp, but for Subnetmask with DhcpSubnetMask as the fallback.
        /// </summary>
        private string GetDefaultSubnetMask()
        {
            string mask = string.Empty;
            try
            {
                string ip = ((string[])Registry.GetValue(keyName, "Subnetmask", new string[] { null }))[0];
                if (ip != null && !ip.Equals(ZERO_IP))
                {
                    mask = ip;
                }
                else
                {
                    mask = (string)Registry.GetValue(keyName, "DhcpSubnetMask", null);
                }
            }
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
                return string.Empty;
            }

            return mask;
        }
        
        /// <summary>
        /// Applies the check box choice. Saved DHCP with the box unchecked writes DHCP again with
        /// no notice; saved static with the box checked revalidates and rewrites the addresses;
        /// saved static with the box unchecked reaches the second block below. The labels are
        /// refreshed afterwards in every case except a failed validation.
        /// </summary>
        private void DoApply()
        {
            // m_UsingStaticIp holds the mode last stored in the registry, not the checkbox state,
            // so this branch compares the saved mode with what the user has now chosen; a checked
            // box always stores the addresses shown.
            if (!m_UsingStaticIp || checkBoxToggleStaticIp.Checked)
            {
                if (checkBoxToggleStaticIp.Checked)
                {
                    // A label holding an "Invalid ... format" message is not stored: nothing is
                    // written and the message stays shown.
                    if (!IsValid(this.labelIpAddress.Text) || !IsValid(this.labelSubnetMask.Text) || !IsValid(this.labelDefaultGateway.Text))
                        return;
                    // The caches must be filled before UseStaticIP is set to true, because the
                    // setter writes these static fields rather than the labels.
                    m_Static_Ip = this.labelIpAddress.Text.ToString();
                    m_Subnet_Mask = this.labelSubnetMask.Text.ToString();
                    m_Default_Gateway = this.labelDefaultGateway.Text.ToString();
                    
                    UseStaticIP = true;

                    StatusForm oStatusForm = new StatusForm("Static Ip is enabled. " + "Turn off/on the frame for the new setting to take effect.", 3000);
                    oStatusForm.ShowDialog();
                    oStatusForm.Close();
                }
                else
                {
                    UseStaticIP = false;
                }
                // Records the stored mode, so the next Apply compares against what was just
                // written.
                m_UsingStaticIp = checkBoxToggleStaticIp.Checked;
                // Redraws the labels from the registry, which now holds the newly written mode.
                this.UpdateControls();
                return;
            }

            // Reached only in static mode with the box unchecked.
            if (!checkBoxToggleStaticIp.Checked)
            {
                UseStaticIP = false;
                m_UsingStaticIp = false;

                StatusForm oStatusForm = new StatusForm("Static Ip is disabled. " + "Turn off/on the frame for the new setting to take effect.", 3000);
                oStatusForm.ShowDialog();
                oStatusForm.Close();
            }
            // Reached both after disabling static mode and when nothing needed writing.
            this.UpdateControls();
        }

        /// <summary>
        /// whether the device uses a static IP configuration
        /// instead of DHCP
        /// </summary>
        public static bool UseStaticIP
        {
            // Reading this property in DHCP mode empties the three caches, so setting it to true
            // after a read would write empty strings unless the caches are refilled first, as
            // DoApply does.
            get
            {
                // Any stored value other than 1 reports static mode.
                int enableDHCP = (int)Registry.GetValue(keyName, "EnableDHCP", 1);
                if (enableDHCP == 1)
                {
                    // DHCP Set IP
                    // Clear our cached values because we are DHCP.
                    // If the Static IP was never enabled, then we won't clean up the registry.
                    if (!m_IsError)
                    {
                        m_Static_Ip = string.Empty;
                        m_Subnet_Mask = string.Empty;
                        m_Default_Gateway = string.Empty;
                    }
                    return false;
                }
                else
                {
                    // Static IP Configuration
                    return true;
                }
            }
            set
            {
                if (value)
                {
                    // Static IP Configuration
                    string[] sIpAddress = { m_Static_Ip };
                    string[] sSubnetMask = { m_Subnet_Mask };
                    string[] sDefaultGateway = { m_Default_Gateway };

                    // EnableDHCP is switched to 0, and each address is written as a one-element
                    // MultiString taken from the static caches.
                    Registry.SetValue(keyName, "EnableDHCP", 0, RegistryValueKind.DWord);
                    Registry.SetValue(keyName, "DefaultGateway", sDefaultGateway, RegistryValueKind.MultiString);
                    Registry.SetValue(keyName, "IpAddress", sIpAddress, RegistryValueKind.MultiString);
                    Registry.SetValue(keyName, "Subnetmask", sSubnetMask, RegistryValueKind.MultiString);
                }
                else
                {
                    // DHCP Set IP
                    string[] sIpAddress = { IpAddr.ZERO_IP };
                    string[] sSubnetMask = { IpAddr.ZERO_IP };
                    string[] sDefaultGateway = { IpAddr.ZERO_IP };

                    Registry.SetValue(keyName, "EnableDHCP", 1, RegistryValueKind.DWord);
                    Registry.SetValue(keyName, "DefaultGateway", sDefaultGateway, RegistryValueKind.MultiString);
                    Registry.SetValue(keyName, "IpAddress", sIpAddress, RegistryValueKind.MultiString);
                    Registry.SetValue(keyName, "Subnetmask", sSubnetMask, RegistryValueKind.MultiString);
                }
            }
        }


        /// <summary>
        /// Every key first plays a click. Keys that mean close, home or volume are handled for any
        /// sender; the rest depend on whether the sender is the check box or a button.
        /// </summary>
        private void IpAddr_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            oSignHome.SoundClick();


            switch (e.KeyCode)
            {
                // Any of these keys closes the form without applying pending label edits.
                case Keys.Back:
                case Keys.Menu:
                case Keys.Escape:
                case Keys.F13:
                    {
                        this.Close();
                        return;
                    }
                // Returns to the main screen and sets the exit value to 0; the other close paths
                // leave it at 1.
                case Keys.F23:
                case Keys.F24:
                    {
                        oSignHome.Show();
                        m_ExitValue = 0;
                        this.Close();
                        return;
                    }
                // Shows the volume dialog modally, disposes it, then gives focus back to this
                // form.
                case Keys.F11:
                case Keys.F15:
                case Keys.F16:
                    Volume oVolume = new Volume(oSignHome);
                    oVolume.ShowDialog();
                    oVolume.Close();
                    oVolume.Dispose();
                    this.Focus();
                    return;
            }

            // Exact type comparison, so the form itself never matches and its keys end after the
            // global keys above.
            if (sender.GetType() == typeof(System.Windows.Forms.CheckBox))
            {
                switch (e.KeyCode)
                {
                    // Up and Left wrap around to Close, while Down and Right move to the network
                    // card type button, the next in tab order.
                    case Keys.Left:
                    case Keys.Up:
                        this.buttonClose.Focus();
                        return;
                    case Keys.Right:
                    case Keys.Down:
                        this.buttonNetworkCardType.Focus();
                        return;
                    // Only flips the check state and the edit buttons; nothing is stored until
                    // Apply runs.
                    case Keys.Return:
                    case Keys.Pause:
                    case Keys.Select:
                        if (this.checkBoxToggleStaticIp.Checked)
                        {
                            this.checkBoxToggleStaticIp.CheckState = CheckState.Unchecked;
                        }
                        else
                        {
                            this.checkBoxToggleStaticIp.CheckState = CheckState.Checked;
                        }
                        this.EnableButtons(this.checkBoxToggleStaticIp.Checked);
                        return;
                }
            }

            if (sender.GetType() == typeof(System.Windows.Forms.Button))
            {
                try
                {
                    Button theButton = (Button)sender;
                    switch (e.KeyCode)
                    {
                        
                        case Keys.Return:
                        case Keys.Pause:
                        case Keys.Select:
                            

                            // Buttons are told apart by their Tag strings set in
                            // InitializeComponent; a null Tag would throw and be logged by the
                            // catch below.
                            if (theButton.Tag.ToString().Equals("enable/disable"))
                            {
                                this.HandleToggleStaticIp();
                            }
                            else if (theButton.Tag.ToString().Equals("buttonIpAddr"))
                            {
                                // keyboard_entry is cleared first, so if it is still null once the
                                // modal keyboard returns the label keeps its text. The keyboard
                                // starts from the registry value, not from the label.
                                keyboard_entry = null;
                                this.Hide();
                                string ipaddress = this.GetDefaultIp();
                                Keyboard kbIpAddr = new Keyboard(oSignHome, this, ipaddress);
                                kbIpAddr.ShowDialog();

                                if (keyboard_entry != null)
                                {
                                    // A failed check puts an error message in the label, which
                                    // DoApply's IsValid test then refuses to store.
                                    if (IsValid(keyboard_entry))
                                    {
                                        this.labelIpAddress.Text = keyboard_entry;
                                    }
                                    else
                                    {
                                        this.labelIpAddress.Text = "Invalid IP address format";
                                    }
                                }
                                kbIpAddr.Close();
                                this.Show();
                            }
                            else if (theButton.Tag.ToString().Equals("SubnetMask"))
                            {
                                keyboard_entry = null;
                                this.Hide();
                                string subnetmask = this.GetDefaultSubnetMask();
                                Keyboard kbSubnetMask = new Keyboard(oSignHome, this, subnetmask);
                                kbSubnetMask.ShowDialog();

                                if (keyboard_entry != null)
                                {
                                    if (IsValid(keyboard_entry))
                                    {
                                        this.labelSubnetMask.Text = keyboard_entry;
                                    }
                                    else
                                    {
                                        this.labelSubnetMask.Text = "Invalid subnet mask format";
                                    }
                                }
                                kbSubnetMask.Close();
                                this.Show();
                            }
                            else if (theButton.Tag.ToString().Equals("DefaultGW"))
                            {
                                keyboard_entry = null;
                                this.Hide();
                                string gateway = this.GetDefaultGateway();
                                Keyboard kbDefaultGateway = new Keyboard(oSignHome, this, gateway);
                                kbDefaultGateway.ShowDialog();

                                if (keyboard_entry != null)
                                {
                                    if (IsValid(keyboard_entry))
                                    {
                                        this.labelDefaultGateway.Text = keyboard_entry;
                                    }
                                    else
                                    {
                                        this.labelDefaultGateway.Text = "Invalid default gateway format";
                                    }
                                }
                                kbDefaultGateway.Close();
                                this.Show();
                            }
                            else if (theButton.Tag.ToString().Equals("WiFi_Ether"))
                            {
                                // Only flips the label text between WiFi and Ethernet; no registry
                                // value is written here.
                                if (this.labelNetworkCardType.Text == "WiFi")
                                {
                                    this.labelNetworkCardType.Text = "Ethernet";
                                }
                                else
                                {
                                    this.labelNetworkCardType.Text = "WiFi";
                                }
                            }
                            else if (theButton.Tag.ToString().Equals("apply"))
                            {
                                // Validation, the registry write and the notice all happen inside
                                // DoApply.
                                this.DoApply();
                            }
                            else if (theButton.Tag.ToString().Equals("close"))
                            {
                                this.Close();
                            }
                            break;
                        case Keys.Left:
                            break;
                        case Keys.Up:
                            break;
                        case Keys.Right:
                            break;
                        case Keys.Down:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Mono takes Return on a focused button as a click and never raises KeyDown for it, so
        /// Return is handed to the key handler here, as the device does.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning true marks Return as handled, so the base class does not also act on it;
            // with no active control the key goes to the default handling.
            if (keyData == Keys.Return && this.ActiveControl != null)
            {
                this.IpAddr_KeyDown(this.ActiveControl, new KeyEventArgs(keyData));
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private bool IsValid(string IpAddress)
        {
            if (string.IsNullOrEmpty(IpAddress))
            {
                return false;
            }

            // A quick reject before splitting; a plain number such as "12" fails here.
            if (IpAddress.IndexOf('.') == -1)
            {
                return false;
            }
            string[] IpArray;
            string sOctet;
            short octet;

            // Split string by ".", check that array length is 4
            IpArray = IpAddress.Split('.');
            // Split keeps empty parts, so "1.2.3.4." gives five parts and "1..2.3" gives four with
            // one empty part that fails the length check below.
            if (IpArray.GetLength(0) != 4)
            {
                return false;
            }

            // Check each substring checking that the int value is in 0..255 and that its length is 1 to 3 chars
            sOctet = IpArray[0].Trim();
            // Parts over 3 characters, such as "0255", are rejected before parsing, which also
            // keeps the parsed value well inside Int16.
            if (sOctet.Length == 0 || sOctet.Length > 3)
            {
                return false;
            }
            // Non-numeric parts fail TryParse, and "-1" parses but is rejected by the range check.
            if (!Int16.TryParse(sOctet, out octet) || octet < 0 || octet > 255)
            {
                return false;
            }

            sOctet = IpArray[1].Trim();
            if (sOctet.Length == 0 || sOctet.Length > 3)
            {
                return false;
            }
            if (!Int16.TryParse(sOctet, out octet) || octet < 0 || octet > 255)
            {
                return false;
            }

            sOctet = IpArray[2].Trim();
            if (sOctet.Length == 0 || sOctet.Length > 3)
            {
                return false;
            }
            if (!Int16.TryParse(sOctet, out octet) || octet < 0 || octet > 255)
            {
                return false;
            }

            sOctet = IpArray[3].Trim();
            if (sOctet.Length == 0 || sOctet.Length > 3)
            {
                return false;
            }
            if (!Int16.TryParse(sOctet, out octet) || octet < 0 || octet > 255)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Bound to labelDefaultGateway.ParentChanged; its empty body means reparenting that label
        /// has no effect.
        /// </summary>
        private void label3_ParentChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Bound to labelSubnetMask.ParentChanged, with an empty body.
		/// </summary>
		private void label2_ParentChanged(object sender, System.EventArgs e)
		{
		
		}

        /// <summary>
        /// Shared focus handler that highlights whichever button or check box gained focus, using
        /// the colour from BaseForm.
        /// </summary>
        private void IpAddr_GotFocus(object sender, System.EventArgs e)
        {
            if (sender.GetType() == typeof(System.Windows.Forms.Button))
            {
                try
                {
                    Button theButton = (Button)sender;
                    theButton.BackColor = BaseForm.FocusedButtonBackColor;
                }
                catch (Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }

            if (sender.GetType() == typeof(System.Windows.Forms.CheckBox))
            {
                try
                {
                    CheckBox thecbButton = (CheckBox)sender;
                    thecbButton.BackColor = BaseForm.FocusedButtonBackColor;
                }
                catch (Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }

        }

		/// <summary>
		/// Restores Silver on focus loss, so buttonClose, which the designer left at its default
		/// colour, turns Silver after it first loses focus.
		/// </summary>
		private void IpAddr_LostFocus(object sender, System.EventArgs e)
		{
            if (sender.GetType() == typeof(System.Windows.Forms.Button))
            {
                try
                {
                    Button theButton = (Button)sender;
                    theButton.BackColor = Color.Silver;
                }
                catch (Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }

            if (sender.GetType() == typeof(System.Windows.Forms.CheckBox))
            {
                try
                {
                    CheckBox thecbButton = (CheckBox)sender;
                    thecbButton.BackColor = Color.Silver;
                }
                catch (Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }

		}

        /// <summary>
        /// Returns the first adapter, in enumeration order, whose name matches either the wireless
        /// or the wired name; it returns null when none matches or when enumeration throws
        /// AdapterException.
        /// </summary>
        private OpenNETCF.Net.Adapter GetCurrentAdapter()
        {
            OpenNETCF.Net.Adapter adapter;
            try
            {
                adapter = null;
                OpenNETCF.Net.AdapterCollection adapters = OpenNETCF.Net.Networking.GetAdapters();
                foreach (Adapter adapt in adapters)
                {
                    // Whichever matching adapter is listed first wins, since both branches stop
                    // the loop.
                    if (adapt.Name == this.ADAPTER_NAME)
                    {
                        adapter = adapt;
                        break;
                    }
                    else if (adapt.Name == WIRED_ADAPTER_NAME)
                    {
                        adapter = adapt;
                        break;
                    }
                }
            }
            catch (OpenNETCF.Net.AdapterException)
            {
                // A null result sends UpdateControls to the registry's Dhcp* values instead.
                return null;
            }

            return adapter;
        }

        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on an explicit Dispose, not from the
            // finalizer path.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

    
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            
            this.buttonIpAddress = new System.Windows.Forms.Button();
            this.labelIpAddress = new System.Windows.Forms.Label();
            this.buttonSubnetMask = new System.Windows.Forms.Button();
            this.labelSubnetMask = new System.Windows.Forms.Label();
            this.buttonDefaultGateway = new System.Windows.Forms.Button();
            this.labelDefaultGateway = new System.Windows.Forms.Label();
            this.buttonNetworkCardType = new System.Windows.Forms.Button();
            this.labelNetworkCardType = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelStaticStatus = new System.Windows.Forms.Label();
            this.checkBoxToggleStaticIp = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonIpAddress
            // 
            this.buttonIpAddress.BackColor = System.Drawing.Color.Silver;
            this.buttonIpAddress.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonIpAddress.Location = new System.Drawing.Point(57, 190);
            this.buttonIpAddress.Name = "buttonIpAddress";
            this.buttonIpAddress.Size = new System.Drawing.Size(250, 36);
            this.buttonIpAddress.TabIndex = 3;
            this.buttonIpAddress.Tag = "buttonIpAddr";
            this.buttonIpAddress.Text = "Enter IP address";
            this.buttonIpAddress.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonIpAddress.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonIpAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // labelIpAddress
            // 
            this.labelIpAddress.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelIpAddress.Location = new System.Drawing.Point(328, 188);
            this.labelIpAddress.Name = "labelIpAddress";
            this.labelIpAddress.Size = new System.Drawing.Size(216, 42);
            this.labelIpAddress.Text = "xxx.xxx.xxx.x";
            this.labelIpAddress.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonSubnetMask
            // 
            this.buttonSubnetMask.BackColor = System.Drawing.Color.Silver;
            this.buttonSubnetMask.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonSubnetMask.Location = new System.Drawing.Point(57, 267);
            this.buttonSubnetMask.Name = "buttonSubnetMask";
            this.buttonSubnetMask.Size = new System.Drawing.Size(250, 36);
            this.buttonSubnetMask.TabIndex = 4;
            this.buttonSubnetMask.Tag = "SubnetMask";
            this.buttonSubnetMask.Text = "Enter subnet mask";
            this.buttonSubnetMask.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonSubnetMask.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonSubnetMask.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // labelSubnetMask
            // 
            this.labelSubnetMask.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelSubnetMask.Location = new System.Drawing.Point(328, 266);
            this.labelSubnetMask.Name = "labelSubnetMask";
            this.labelSubnetMask.Size = new System.Drawing.Size(216, 41);
            this.labelSubnetMask.Text = "255.255.255.0";
            this.labelSubnetMask.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelSubnetMask.ParentChanged += new System.EventHandler(this.label2_ParentChanged);
            // 
            // buttonDefaultGateway
            // 
            this.buttonDefaultGateway.BackColor = System.Drawing.Color.Silver;
            this.buttonDefaultGateway.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonDefaultGateway.Location = new System.Drawing.Point(57, 338);
            this.buttonDefaultGateway.Name = "buttonDefaultGateway";
            this.buttonDefaultGateway.Size = new System.Drawing.Size(250, 36);
            this.buttonDefaultGateway.TabIndex = 5;
            this.buttonDefaultGateway.Tag = "DefaultGW";
            this.buttonDefaultGateway.Text = "Enter default gateway";
            this.buttonDefaultGateway.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonDefaultGateway.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonDefaultGateway.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // labelDefaultGateway
            // 
            this.labelDefaultGateway.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelDefaultGateway.Location = new System.Drawing.Point(328, 339);
            this.labelDefaultGateway.Name = "labelDefaultGateway";
            this.labelDefaultGateway.Size = new System.Drawing.Size(216, 45);
            this.labelDefaultGateway.Text = "xxx.xxx.xxx.x";
            this.labelDefaultGateway.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelDefaultGateway.ParentChanged += new System.EventHandler(this.label3_ParentChanged);
            // 
            // buttonNetworkCardType
            // 
            this.buttonNetworkCardType.BackColor = System.Drawing.Color.Silver;
            this.buttonNetworkCardType.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonNetworkCardType.Location = new System.Drawing.Point(57, 113);
            this.buttonNetworkCardType.Name = "buttonNetworkCardType";
            this.buttonNetworkCardType.Size = new System.Drawing.Size(250, 36);
            this.buttonNetworkCardType.TabIndex = 2;
            this.buttonNetworkCardType.Tag = "WiFi_Ether";
            this.buttonNetworkCardType.Text = "WiFi / Ethernet";
            this.buttonNetworkCardType.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonNetworkCardType.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonNetworkCardType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // labelNetworkCardType
            // 
            this.labelNetworkCardType.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelNetworkCardType.Location = new System.Drawing.Point(328, 113);
            this.labelNetworkCardType.Name = "labelNetworkCardType";
            this.labelNetworkCardType.Size = new System.Drawing.Size(216, 30);
            this.labelNetworkCardType.Text = "WiFi";
            this.labelNetworkCardType.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonApply
            // 
            this.buttonApply.BackColor = System.Drawing.Color.Silver;
            this.buttonApply.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.buttonApply.Location = new System.Drawing.Point(60, 438);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(179, 35);
            this.buttonApply.TabIndex = 6;
            this.buttonApply.Tag = "apply";
            this.buttonApply.Text = "Apply";
            this.buttonApply.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonApply.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonApply.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.buttonClose.Location = new System.Drawing.Point(362, 438);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(153, 35);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Tag = "close";
            this.buttonClose.Text = "Close";
            this.buttonClose.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.buttonClose.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.buttonClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // labelStaticStatus
            // 
            this.labelStaticStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelStaticStatus.Location = new System.Drawing.Point(328, 43);
            this.labelStaticStatus.Name = "labelStaticStatus";
            this.labelStaticStatus.Size = new System.Drawing.Size(216, 30);
            this.labelStaticStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkBoxToggleStaticIp
            // 
            this.checkBoxToggleStaticIp.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxToggleStaticIp.Location = new System.Drawing.Point(60, 43);
            this.checkBoxToggleStaticIp.Name = "checkBoxToggleStaticIp";
            this.checkBoxToggleStaticIp.Size = new System.Drawing.Size(200, 27);
            this.checkBoxToggleStaticIp.TabIndex = 1;
            this.checkBoxToggleStaticIp.Text = "Enable Static IP";
            this.checkBoxToggleStaticIp.GotFocus += new System.EventHandler(this.IpAddr_GotFocus);
            this.checkBoxToggleStaticIp.LostFocus += new System.EventHandler(this.IpAddr_LostFocus);
            this.checkBoxToggleStaticIp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            // 
            // IpAddr
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(592, 498);
            this.Controls.Add(this.checkBoxToggleStaticIp);
            this.Controls.Add(this.labelStaticStatus);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.labelNetworkCardType);
            this.Controls.Add(this.buttonNetworkCardType);
            this.Controls.Add(this.labelDefaultGateway);
            this.Controls.Add(this.buttonDefaultGateway);
            this.Controls.Add(this.labelSubnetMask);
            this.Controls.Add(this.buttonSubnetMask);
            this.Controls.Add(this.labelIpAddress);
            this.Controls.Add(this.buttonIpAddress);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IpAddr";
            this.Tag = "";
            this.Text = "IpAddr";
            this.Load += new System.EventHandler(this.IpAddr_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IpAddr_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
