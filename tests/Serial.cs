// The tests share process-wide state (WinForms under Mono runs one interface thread, Config is static,
// WebRequest.DefaultWebProxy is global), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
