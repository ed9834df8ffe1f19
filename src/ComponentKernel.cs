namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// The start the host calls: it creates a component and returns its site, which the host then
    /// drives through IComponentInitialize(2) and IComponentFinalize(2).
    /// </summary>
    public static class ComponentKernel
    {
        
        /// <summary>
        /// Creates the component of the given type from the given assembly file and returns its
        /// ComponentSite.
        /// </summary>
        public static object CreateComponentSite(string assemblyFile, string typeName)
        {
            System.Type type = System.Reflection.Assembly.LoadFrom(assemblyFile).GetType(typeName, true);
            return new ComponentSite(((torneTec.Common.FrameComponent.IFrameComponent)(System.Activator.CreateInstance(type))));
        }
    }
}
