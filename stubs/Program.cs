// Stand-in, not a real server: starts the stand-ins of StubServer.cs on the addresses given with
// --urls (http://127.0.0.1:5080 when none is given).
Stubs.StubServer.Build(args.Length > 0 ? args : ["--urls", "http://127.0.0.1:5080"]).Run();
