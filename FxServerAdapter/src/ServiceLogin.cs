/*
 * Builds the login request of the FX server protocol, sent with service code 1 and function code
 * 1. The constructor creates 25 parameters, each with a fixed default. They cover the client
 * device, the user credentials and the session options. It appends every one of them to the
 * inherited parameters list in declaration order. The user values myid, myname, password and otp
 * start empty, so any real value for them is set through the public fields.
 */
using System;
using ixroRo.Security;
using System.Net.NetworkInformation;
using ixroRo;

namespace FxServerAdapter {
    /// <summary>
    /// Follows the same pattern as AddEditOrderRequest: one public field per parameter, a list
    /// filled in the constructor, and two request codes.
    /// </summary>
    public class ServiceLogin : FxServerProtocolRequest {
        public ProtocolParameter java_version;
        public ProtocolParameter os_arch;
        public ProtocolParameter os_name;
        public ProtocolParameter os_version;
        public ProtocolParameter user_dir;
        public ProtocolParameter user_home;
        public ProtocolParameter appver;
        public ProtocolParameter myid;
        public ProtocolParameter myname;
        public ProtocolParameter password;
        public ProtocolParameter role;
        public ProtocolParameter login_type;
        public ProtocolParameter serverip;
        public ProtocolParameter selfip;
        public ProtocolParameter macaddr;
        public ProtocolParameter rpgp;
        public ProtocolParameter DealType;
        public ProtocolParameter ApplicationType;
        public ProtocolParameter AccountID;
        public ProtocolParameter ptype;
        public ProtocolParameter appid;
        public ProtocolParameter ic_ok;
        public ProtocolParameter bymanual;
        public ProtocolParameter otp;
        public ProtocolParameter enablePriceListen;

        /// <summary>
        /// Passes privatekey and the protocol version unchanged to the base constructor, then fills
        /// the list. Unlike the order request, it leaves no constructed parameter out of the list.
        /// </summary>
        public ServiceLogin(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion) {
            // The client-description parameters from java_version through macaddr carry fixed
            // descriptive defaults; none of them is read from the running machine here.
            java_version = new ProtocolParameter("java_version", "ANDROID", false, true, ProtocolParameter.DataType.String);
            os_arch = new ProtocolParameter("os_arch", "ANDROID", false, true, ProtocolParameter.DataType.String);
            os_name = new ProtocolParameter("os_name", "ANDROID_2.2.1", false, true, ProtocolParameter.DataType.String);
            os_version = new ProtocolParameter("os_version", "8_inch_tablet", false, true, ProtocolParameter.DataType.String);
            user_dir = new ProtocolParameter("user_dir", "NEXUS-7", false, true, ProtocolParameter.DataType.String);
            user_home = new ProtocolParameter("user_home", "0000000000000000000000000000000000000000", false, true, ProtocolParameter.DataType.String);
            appver = new ProtocolParameter("appver", "3.0.33", false, true, ProtocolParameter.DataType.String);
            myid = new ProtocolParameter("myid", "", false, true, ProtocolParameter.DataType.String);
            myname = new ProtocolParameter("myname", "", false, true, ProtocolParameter.DataType.String);
            // password is the only parameter built with a sixth constructor argument, true; what
            // that argument changes is decided inside ProtocolParameter.
            password = new ProtocolParameter("password", "", false, true, ProtocolParameter.DataType.String, true);
            role = new ProtocolParameter("role", "SP", false, true, ProtocolParameter.DataType.String);
            login_type = new ProtocolParameter("login_type", "b7", false, true, ProtocolParameter.DataType.String);
            serverip = new ProtocolParameter("serverip", "0.0.0.0", false, true, ProtocolParameter.DataType.String);
            selfip = new ProtocolParameter("selfip", "127.1.1.2", false, true, ProtocolParameter.DataType.String);
            macaddr = new ProtocolParameter("macaddr", "020000000000", false, true, ProtocolParameter.DataType.String);
            rpgp = new ProtocolParameter("rpgp", "1", false, true, ProtocolParameter.DataType.String);
            // DealType, ApplicationType and AccountID are built with the same names, defaults,
            // flags and types as in AddEditOrderRequest.
            DealType = new ProtocolParameter("DealType", "ONLINE", true, false, ProtocolParameter.DataType.String);
            ApplicationType = new ProtocolParameter("ApplicationType", "IPHONE", true, false, ProtocolParameter.DataType.String);
            AccountID = new ProtocolParameter("AccountID", "AID000000000000000000", false, false, ProtocolParameter.DataType.String);
            ptype = new ProtocolParameter("ptype", "PIV", false, false, ProtocolParameter.DataType.String);
            appid = new ProtocolParameter("appid", "ANDROID", true, true, ProtocolParameter.DataType.String);
            ic_ok = new ProtocolParameter("ic_ok", "true", true, true, ProtocolParameter.DataType.String);
            bymanual = new ProtocolParameter("bymanual", "true", true, true, ProtocolParameter.DataType.String);
            otp = new ProtocolParameter("otp", "", true, true, ProtocolParameter.DataType.String);
            enablePriceListen = new ProtocolParameter("enablePriceListen", "1", true, false, ProtocolParameter.DataType.String);
            this.parameters.Add(java_version);
            this.parameters.Add(os_arch);
            this.parameters.Add(os_name);
            this.parameters.Add(os_version);
            this.parameters.Add(user_dir);
            this.parameters.Add(user_home);
            this.parameters.Add(appver);
            this.parameters.Add(myid);
            this.parameters.Add(myname);
            this.parameters.Add(password);
            this.parameters.Add(role);
            this.parameters.Add(login_type);
            this.parameters.Add(serverip);
            this.parameters.Add(selfip);
            this.parameters.Add(macaddr);
            this.parameters.Add(rpgp);
            this.parameters.Add(DealType);
            this.parameters.Add(ApplicationType);
            this.parameters.Add(AccountID);
            this.parameters.Add(ptype);
            this.parameters.Add(appid);
            this.parameters.Add(ic_ok);
            this.parameters.Add(bymanual);
            this.parameters.Add(otp);
            this.parameters.Add(enablePriceListen);
            // Service code 1 sets this request apart from the order request, which uses 4; both
            // use function code 1.
            this.ServiceCode = 1;
            this.FunctionCode = 1;
        }
    }
}
