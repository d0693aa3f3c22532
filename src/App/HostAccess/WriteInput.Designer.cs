namespace App.HostAccess
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
        public MyApplication() { }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class MyComputer2 : global::Microsoft.VisualBasic.Devices.Computer
    {
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        public MyComputer2() { }
    }

    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    internal sealed class MyProject
    {
        private static readonly InstanceProvider<global::App.HostAccess.MyComputer2> m_ComputerProvider = new InstanceProvider<global::App.HostAccess.MyComputer2>();
        private static readonly InstanceProvider<global::App.HostAccess.MyApplication> m_ApplicationProvider = new InstanceProvider<global::App.HostAccess.MyApplication>();
        private static readonly InstanceProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserProvider = new InstanceProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
        private static readonly InstanceProvider<global::App.HostAccess.MyProject.MyWebServices> m_WebServicesProvider = new InstanceProvider<global::App.HostAccess.MyProject.MyWebServices>();

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
        internal static global::App.HostAccess.MyComputer2 Computer
        {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            get
            {
                global::App.HostAccess.MyComputer2 instance6 = m_ComputerProvider.GetInstance;
                return instance6;
            }
        }

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
        internal static global::App.HostAccess.MyApplication Application
        {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            get
            {
                global::App.HostAccess.MyApplication instance6 = m_ApplicationProvider.GetInstance;
                return instance6;
            }
        }

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.User")]
        internal static global::Microsoft.VisualBasic.ApplicationServices.User User
        {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            get
            {
                global::Microsoft.VisualBasic.ApplicationServices.User instance6 = m_UserProvider.GetInstance;
                return instance6;
            }
        }

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.WebServices")]
        internal static global::App.HostAccess.MyProject.MyWebServices WebServices
        {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            get
            {
                global::App.HostAccess.MyProject.MyWebServices instance6 = m_WebServicesProvider.GetInstance;
                return instance6;
            }
        }

        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class MyWebServices
        {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o)
            {
                bool expression6 = base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
                return expression6;
            }

            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode()
            {
                int expression6 = base.GetHashCode();
                return expression6;
            }

            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal global::System.Type GetWebServicesType()
            {
                global::System.Type expression6 = typeof(global::App.HostAccess.MyProject.MyWebServices);
                return expression6;
            }

            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString()
            {
                string expression6 = base.ToString();
                return expression6;
            }

            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private static T Create__Instance__<T>(T instance)
                where T : new()
            {
                T returnValue;
                if (instance == null)
                    returnValue = new T();
                else
                    returnValue = instance;
                return returnValue;
            }

            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private void Dispose__Instance__<T>(ref T instance)
            {
                instance = default;
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            public MyWebServices() { }
        }

        [global::System.Runtime.InteropServices.ComVisible(false)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class InstanceProvider<T>
            where T : new()
        {
            private readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();

            internal T GetInstance
            {
                [global::System.Diagnostics.DebuggerHiddenAttribute()]
                get
                {
                    global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> context = m_Context;
                    T obj = context.Value;
                    if ((object)obj == null)
                    {
                        obj = new T();
                        context.Value = obj;
                    }
                    T instance6 = obj;
                    return instance6;
                }
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            public InstanceProvider() { }
        }
    }
}
