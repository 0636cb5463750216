namespace Rewired {
    /// <summary>
    /// A type of IController.Template that provides a standard interface to be able to use
    /// any flight pedals.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// The left pedal axis.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }
        /// <summary>
        /// The right pedal axis.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }
        /// <summary>
        /// The slide.
        /// </summary>
        IControllerTemplateAxis slide { get; }
    }
}
