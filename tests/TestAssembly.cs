using Xunit;

// Test classes run one after another: Mono's libgdiplus (text drawing through pango/cairo) is not safe to use from
// several threads at once, and the WinForms, drawing and database tests all share one process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
