namespace ValteLio.Controls
{
    /// <summary>
    /// Layout and updater timing of the cloud dialog, one class a product.
    /// </summary>
    public interface ICloudOperation
    {
        //  Milliseconds the updater launch waits after each start attempt
        int nLUDelayTime { get; set; }

        void SetUIScale(BRIVERIACloudContent obj);
    }
}
