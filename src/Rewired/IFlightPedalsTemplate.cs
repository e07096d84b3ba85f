using Rewired;
using Rewired.Integration.UnityUI;

namespace Rewired {
    /// <summary>
    /// Interface to the Flight Pedals Controller Template.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Get Left Pedal axis.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }

        /// <summary>
        /// Get Right Pedal axis.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }

        /// <summary>
        /// Get Slide axis.
        /// </summary>
        IControllerTemplateAxis slide { get; }

    }
}
