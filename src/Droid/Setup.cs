/*
 * Adds the Android native service to the shared dependency registrations.
 */
namespace DraveTo.Droid
{
    using Autofac;
    using DraveTo.Core.Services;
    using DraveTo.Droid.NativeRenderers;
    using DraveTo.Forms;

    /// <inheritdoc />
    public class Setup : AppSetup
    {
        /// <summary>
        ///     registration
        /// </summary>
        /// <param name="cb">The autofac cb</param>
        protected override void RegisterDependencies(ContainerBuilder cb)
        {
            base.RegisterDependencies(cb);
            // Registered after the base call, so Autofac resolves INativeService to this Android
            // implementation.
            cb.RegisterType<DroidNativeService>().As<INativeService>();
        }
    }
}
