namespace PRITEVEL.Model
{
    /// <summary>
    /// One slot's battery test result and readings. Integer readings hold -99999 when not read,
    /// text readings null or empty.
    /// </summary>
    class BCResults
    {
        public int testResultCode = -99999;
        /// <summary>The slot: 0 primary, 1 secondary.</summary>
        public int deviceInstance = -99999;
        public int warrantyType = -99999;
        public int calibration = -99999;
        public int cycleCount = -99999;
        public int DesignCycleCount = -99999;
        public int current = -99999;
        public int batteryStatus = -99999;
        /// <summary>Full charge capacity as a percent of the design capacity.</summary>
        public double chargeCapacity;
        public string manufacturerName;
        public string serialNumber;
        public string batteryCTNumber;
        /// <summary>The manufacture date as yyyy-MM-dd.</summary>
        public string manufactureDate;
        public string temperature;
        public string designCapacity;
        public string fullChargeCapacity;
        public string remainingCapacity;
        public string voltage;
        public string designVoltage;
        public string cellVoltage1;
        public string cellVoltage2;
        public string cellVoltage3;
        public string cellVoltage4;
        /// <summary>"true" or "false".</summary>
        public string acPowerOn;
    }
}
