/*
 * Groups the main program's identity and version fields with the updater's name, backup path and
 * temp path. Each section property of UpdateConfigInfo creates an empty section on first read when
 * none is set, so reading never returns null. Assigning null only clears it until the next read
 * recreates it.
 */
namespace ZensaLix.Models.JsonModels.Update
{
    public class UpdateConfigInfo
    {
        private MainProgramConfig _mainProgramConfig;
        public MainProgramConfig MainProgramConfig { get { if (_mainProgramConfig == null) { _mainProgramConfig = new MainProgramConfig(); } return _mainProgramConfig; } set => _mainProgramConfig = value; }
        private UpdateConfig _updateConfig;
        public UpdateConfig UpdateConfig { get { if (_updateConfig == null) { _updateConfig = new UpdateConfig(); } return _updateConfig; } set => _updateConfig = value; }

    }

    public class MainProgramConfig
    {
        public string ClientCode { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Process { get; set; }

        public string Saas_Version { get; set; }
        public string VersionCode { get; set; }
        public int VersionNum { get; set; }
        public string CustomerCode { get; set; }
    }

    public class UpdateConfig
    {
        public string Name { get; set; }

        public string BackupPath { get; set; }

        public string UpdateTempPath { get; set; }
    }
}
