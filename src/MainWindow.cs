/*
 * Builds a single borderless WPF window from an embedded XAML string, looks up its named elements,
 * and wires the buttons to setup, launch, settings, learning-sync and update actions. One loaded
 * OrtakConfig is the shared state: LoadIntoUi copies it into the controls, SaveSettings copies the
 * controls back and saves, and the actions pass it on to PackManager, Launcher, ClaudeSetup and
 * LearningLoop. Account checks, syncing and update work run on background threads and hand their
 * results to the UI thread through the window's dispatcher. After an install or sign-in is
 * started, a timer re-checks the account every 5 seconds until sign-in succeeds or about ten
 * minutes pass. The constructor's order matters: parse, bind, load the config, fill the UI, then
 * hook the window events.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Shapes;

namespace Ortak
{
    /// <summary>
    /// Celo UI pravimo u memoriji sa XAML-om. Jedan prozor, bez tabova.
    /// </summary>
    internal class MainWindow
    {
        /// <summary>
        /// The parsed window itself; it is public so that the caller can show it, and every lookup
        /// and event hookup in this class goes through it.
        /// </summary>
        public readonly Window Win;
        /// <summary>
        /// Loaded once in the constructor and changed in place by the UI handlers. The background
        /// threads read this same object, so a save made while a thread runs is visible to that
        /// thread.
        /// </summary>
        private OrtakConfig _cfg;
        /// <summary>
        /// Set by CheckUpdateAsync only when an update bar is shown. It is read by the Later and
        /// Install buttons and cleared after a successful install, so Install does nothing when no
        /// update was offered.
        /// </summary>
        private UpdateInfo _pendingUpdate;
        /// <summary>
        /// At most one poll timer is kept here. StartPolling replaces it and StopPolling disposes
        /// and clears it under _pollLock.
        /// </summary>
        private Timer _pollTimer;
        /// <summary>
        /// Serializes StopPolling between the UI thread, the Closed handler and timer callbacks
        /// running on thread-pool threads.
        /// </summary>
        private readonly object _pollLock = new object();

        /// <summary>
        /// These fields are filled by name lookup in Bind and can stay null if the XAML lacks an
        /// element, which is why most uses check them first.
        /// </summary>
        private TextBlock _tbVersion, _tbBrain, _tbStatus, _tbScopeNow, _tbScopeExplain, _tbSaved,
                          _tbLearnState, _tbLearnWarn, _tbAppVer, _tbPackVer, _tbPackNotes,
                          _tbUpdate, _tbOnbStatus, _tbStep2, _tbStep3;
        private TextBox _txWorkDir, _txCompany, _txField, _txEmail;
        private RadioButton _rbFolder, _rbFull;
        private ComboBox _cbLearning;
        private CheckBox _ckAutoUpdate;
        private Ellipse _dotBrain, _dot1, _dot2, _dot3;
        private Border _updateBar, _onboard, _titleBar;

        /// <summary>
        /// True while the constructor fills the controls from the config. Setting IsChecked on the
        /// scope radio buttons raises Checked, and this flag makes OnScopeChanged ignore those
        /// events during the first load.
        /// </summary>
        private bool _loading = true;

        /// <summary>
        /// The order is required: Bind must run before LoadIntoUi writes to the looked-up fields,
        /// and _loading is cleared only after the initial values are set.
        /// </summary>
        public MainWindow()
        {
            // The XAML has no x:Class, so no generated code-behind exists. Elements are reached
            // only through FindName on this parsed Window.
            Win = (Window)XamlReader.Parse(Xaml);
            Win.MinWidth = 720;
            Win.MinHeight = 560;

            // Looks up controls and attaches click handlers. The config is not loaded yet, but the
            // handlers read _cfg only when clicked.
            Bind();

            // OrtakConfig.Load supplies the shared settings object that all later handlers read
            // and write.
            _cfg = OrtakConfig.Load();
            LoadIntoUi();
            _loading = false;

            // Loaded shows onboarding and starts the first account check. These steps are delayed
            // until the window exists on screen so that their status updates have a visible
            // target.
            Win.Loaded += OnLoaded;
            Win.KeyDown += OnKeyDown;
            // Stops any running poll timer so that no callback tries to marshal into a closed
            // window.
            Win.Closed += (s, e) => StopPolling();
            // SourceInitialized is the first point at which the window has a native handle, which
            // the chrome fix needs.
            Win.SourceInitialized += (s, e) => WindowChromeFix.Apply(Win);
        }

        // ------------------------------------------------------------ povezivanje

        private T F<T>(string name) where T : class { return Win.FindName(name) as T; }

        /// <summary>
        /// Caches every named element the class uses into fields and attaches all handlers. Any
        /// name missing from the XAML leaves its field null, and Click skips a button that is not
        /// found.
        /// </summary>
        private void Bind()
        {
            _titleBar = F<Border>("TitleBar");
            _updateBar = F<Border>("UpdateBar");
            _onboard = F<Border>("Onboard");

            _tbVersion = F<TextBlock>("TbVersion");
            _tbBrain = F<TextBlock>("TbBrain");
            _tbStatus = F<TextBlock>("TbStatus");
            _tbScopeNow = F<TextBlock>("TbScopeNow");
            _tbScopeExplain = F<TextBlock>("TbScopeExplain");
            _tbSaved = F<TextBlock>("TbSaved");
            _tbLearnState = F<TextBlock>("TbLearnState");
            _tbLearnWarn = F<TextBlock>("TbLearnWarn");
            _tbAppVer = F<TextBlock>("TbAppVer");
            _tbPackVer = F<TextBlock>("TbPackVer");
            _tbPackNotes = F<TextBlock>("TbPackNotes");
            _tbUpdate = F<TextBlock>("TbUpdate");
            _tbOnbStatus = F<TextBlock>("TbOnbStatus");
            _tbStep2 = F<TextBlock>("TbStep2");
            _tbStep3 = F<TextBlock>("TbStep3");

            _txWorkDir = F<TextBox>("TxWorkDir");
            _txCompany = F<TextBox>("TxCompany");
            _txField = F<TextBox>("TxField");
            _txEmail = F<TextBox>("TxEmail");

            _rbFolder = F<RadioButton>("RbFolder");
            _rbFull = F<RadioButton>("RbFull");
            _cbLearning = F<ComboBox>("CbLearning");
            _ckAutoUpdate = F<CheckBox>("CkAutoUpdate");

            _dotBrain = F<Ellipse>("DotBrain");
            _dot1 = F<Ellipse>("Dot1");
            _dot2 = F<Ellipse>("Dot2");
            _dot3 = F<Ellipse>("Dot3");

            // naslovna traka — koristi se za prevlačenje prozora
            if (_titleBar != null)
            {
                // WindowStyle is None in the XAML, so this border stands in for the system title
                // bar: a double-click toggles between maximized and normal, and a single press
                // starts a window drag.
                _titleBar.MouseLeftButtonDown += (s, e) =>
                {
                    // A double-click toggles the state and returns early so that DragMove does not
                    // also run on the second click.
                    if (e.ClickCount == 2)
                    {
                        Win.WindowState = Win.WindowState == WindowState.Maximized
                            ? WindowState.Normal : WindowState.Maximized;
                        return;
                    }
                    // DragMove throws if the left mouse button is not down at the moment of the
                    // call; the empty catch ignores that case.
                    try { Win.DragMove(); }
                    catch { }
                };
            }

            // These two buttons replace the system minimize and close buttons that the borderless
            // window lacks.
            Click("BtnMin", () => { Win.WindowState = WindowState.Minimized; });
            Click("BtnClose", () => { Win.Close(); });

            Click("BtnRefresh", () => CheckBrainAsync());
            Click("BtnGetClaude", () => ClaudeSetup.OpenSubscriptionPage());
            // Install and sign-in start work outside this window, so polling begins to notice when
            // the account state changes without the user pressing Refresh.
            Click("BtnInstall", () => { ClaudeSetup.StartInstall(); StartPolling(); });
            // Sign-in uses the configured Claude command, so a changed ClaudeCmd in the config
            // takes effect on the next click.
            Click("BtnSignIn", () => { ClaudeSetup.StartLogin(_cfg.ClaudeCmd); StartPolling(); });

            Click("BtnStart", () => StartAgent());
            Click("BtnCowork", () => Launcher.StartCowork());
            Click("BtnFolder", () => Launcher.OpenWorkFolder(_cfg));

            Click("BtnBrowse", () => BrowseFolder());
            Click("BtnSave", () => SaveSettings());

            Click("BtnSyncNow", () => SyncLearningAsync());
            Click("BtnOpenGaps", () => OpenGaps());
            Click("BtnCheckUpdate", () => CheckUpdateAsync(loud: true));
            Click("BtnUpdateNow", () => InstallUpdateAsync());
            // Records the offered version as skipped and saves it. CheckUpdateAsync then hides the
            // bar for that exact version and shows it again for any other latest version.
            Click("BtnUpdateLater", () =>
            {
                if (_pendingUpdate != null)
                {
                    _cfg.SkipVersion = _pendingUpdate.Latest;
                    _cfg.Save();
                }
                // The bar is hidden even when no update is pending, so clicking Later clears the
                // bar in every case.
                if (_updateBar != null) _updateBar.Visibility = Visibility.Collapsed;
            });

            // The onboarding step buttons repeat the card buttons above, and each one also starts
            // polling so that the step lights update on their own.
            Click("BtnStep1", () => { ClaudeSetup.OpenSubscriptionPage(); StartPolling(); });
            Click("BtnStep2", () => { ClaudeSetup.StartInstall(); StartPolling(); });
            Click("BtnStep3", () => { ClaudeSetup.StartLogin(_cfg.ClaudeCmd); StartPolling(); });
            Click("BtnOnbDone", () => FinishOnboarding());

            // Both radio buttons share the 'scope' group, so a change raises Checked only on the
            // newly selected one; each handler refreshes the scope preview.
            if (_rbFolder != null) _rbFolder.Checked += (s, e) => OnScopeChanged();
            if (_rbFull != null) _rbFull.Checked += (s, e) => OnScopeChanged();
            // SelectionChanged updates only the explanatory warning; the chosen level reaches the
            // config only through SaveSettings.
            if (_cbLearning != null) _cbLearning.SelectionChanged += (s, e) => OnLearningChanged();
        }

        /// <summary>
        /// Attaches a handler to a named button if the button exists. An exception thrown
        /// synchronously by the handler is caught and shown in the status bar with its message.
        /// Work that the handler starts on another thread is not covered by this catch.
        /// </summary>
        private void Click(string name, Action handler)
        {
            var b = F<Button>(name);
            if (b != null) b.Click += (s, e) => { try { handler(); } catch (Exception ex) { Status("Greška: " + ex.Message); } };
        }

        // ------------------------------------------------------------ podaci = UI

        private void LoadIntoUi()
        {
            // The application version and the pack version are shown separately. A null or empty
            // PackVersion is shown as 'nije instaliran' instead of a version number.
            var app = PackManager.AppVersion();
            if (_tbVersion != null) _tbVersion.Text = "v" + app;
            if (_tbAppVer != null) _tbAppVer.Text = "Aplikacija:  v" + app;
            if (_tbPackVer != null) _tbPackVer.Text = "Pack znanja:  " + (string.IsNullOrEmpty(_cfg.PackVersion) ? "nije instaliran" : "v" + _cfg.PackVersion);
            if (_tbPackNotes != null) _tbPackNotes.Text = PackManager.PackNotes();

            // Null config strings become empty text so that the text boxes never hold null.
            if (_txWorkDir != null) _txWorkDir.Text = _cfg.WorkDir ?? "";
            if (_txCompany != null) _txCompany.Text = _cfg.CompanyName ?? "";
            if (_txField != null) _txField.Text = _cfg.CompanyField ?? "";
            if (_txEmail != null) _txEmail.Text = _cfg.ContactEmail ?? "";

            // Only the exact value "full" selects the whole-computer option. Any other value,
            // including null, selects folder scope, matching how SaveSettings writes only "full"
            // or "folder".
            if (_rbFull != null) _rbFull.IsChecked = _cfg.Scope == "full";
            if (_rbFolder != null) _rbFolder.IsChecked = _cfg.Scope != "full";

            if (_ckAutoUpdate != null) _ckAutoUpdate.IsChecked = _cfg.AutoCheckUpdates;
            // Maps the learning level to the combo index: Full gives 2, Anon gives 1, and anything
            // else, including an unrecognised string, gives 0 (Off). LearningFromIndex is the
            // reverse mapping.
            if (_cbLearning != null) _cbLearning.SelectedIndex = _cfg.Learning == LearningLoop.Full ? 2 : _cfg.Learning == LearningLoop.Anon ? 1 : 0;

            // The preview and the warning are refreshed explicitly, because the _loading guard
            // suppressed the scope events raised above.
            ShowScopeText();
            OnLearningChanged();
            RefreshLearnState();
        }

        // ------------------------------------------------------------ start

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // prvo pokretanje: prikaži korake podešavanja
            if (!_cfg.Onboarded && _onboard != null)
                _onboard.Visibility = Visibility.Visible;

            // The first account check fills the brain status and the onboarding lights without
            // waiting for a click.
            CheckBrainAsync();

            // The startup update check is quiet: failures and 'already latest' are not reported,
            // and only an available update changes the UI.
            if (_cfg.AutoCheckUpdates) CheckUpdateAsync(loud: false);
        }

        /// <summary>
        /// Escape closes the window, the same as the close button, which also triggers StopPolling
        /// through the Closed handler.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Win.Close();
        }

        // ------------------------------------------------------------ mozak

        private void CheckBrainAsync()
        {
            Status("proveravam Claude nalog…");
            new Thread(() =>
            {
                var st = ClaudeSetup.Check(_cfg.ClaudeCmd);
                // An exception from the marshalled call is swallowed, so the thread ends quietly
                // if the dispatcher cannot run it, for example after the window has closed.
                try { Win.Dispatcher.Invoke(() => ShowBrain(st)); } catch { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Translates one BrainStatus into the brain line, the three onboarding lights, the step
        /// texts and the status bar. It is called by both the manual check and the poll timer.
        /// </summary>
        private void ShowBrain(BrainStatus st)
        {
            if (_tbBrain != null) _tbBrain.Text = st.Short();
            // The colour is picked in order: not installed gives the Bad red, installed but not
            // logged in gives the Warn amber, and installed and logged in gives the Ok green,
            // matching the brushes defined in the XAML resources.
            var col = !st.Installed ? "#F85149" : !st.LoggedIn ? "#D29922" : "#3FB950";
            if (_dotBrain != null) _dotBrain.Fill = Brush(col);

            // lampice koraka
            if (_dot1 != null) _dot1.Fill = Brush(st.LoggedIn ? "#3FB950" : "#66798B");
            // Step 2 follows only installation: Ok when installed, Warn otherwise. Steps 1 and 3
            // both follow login and fall back to the Faint grey.
            if (_dot2 != null) _dot2.Fill = Brush(st.Installed ? "#3FB950" : "#D29922");
            if (_dot3 != null) _dot3.Fill = Brush(st.LoggedIn ? "#3FB950" : "#66798B");

            // The step texts change only on a positive result, so a later failed check leaves the
            // last success text in place.
            if (_tbStep2 != null && st.Installed) _tbStep2.Text = "Instalirano — " + st.Version;
            if (_tbStep3 != null && st.LoggedIn) _tbStep3.Text = "Prijavljen: " + st.Short();
            if (_tbOnbStatus != null)
                _tbOnbStatus.Text = st.LoggedIn ? "Sve je spremno." : "Kad završite korake, lampice će se same upaliti.";

            // A logged-in account shows 'spreman'; otherwise the short status explains what is
            // missing.
            Status(st.LoggedIn ? "spreman" : st.Short());
        }

        // Posle Instaliraj/Prijavi proveravamo sami, na svakih 5 sekundi.
        private void StartPolling()
        {
            StopPolling();
            int ticks = 0;
            // Declared before the Timer is constructed so that the callback can refer to its own
            // timer when it stops itself.
            Timer self = null;
            // The callback runs on a thread-pool thread. The Check call stays off the UI thread,
            // and only ShowBrain is marshalled through the dispatcher. It stops only its own
            // timer, so a late callback of an earlier timer never stops a newer one.
            _pollTimer = self = new Timer(_ =>
            {
                ticks++;
                // The timer first fires after 5000 ms and then every 5000 ms, so 120 ticks × 5 s =
                // 600 s, about ten minutes, before polling gives up on its own.
                if (ticks > 120) { StopPolling(self); return; } // ~10 min
                // Check runs on the thread-pool thread of the callback; only ShowBrain goes to the
                // UI thread.
                var st = ClaudeSetup.Check(_cfg.ClaudeCmd);
                try
                {
                    Win.Dispatcher.Invoke(() =>
                    {
                        ShowBrain(st);
                        // Polling ends as soon as a login is seen, because nothing further is
                        // expected to change.
                        if (st.LoggedIn) StopPolling(self);
                    });
                }
                catch { StopPolling(self); }
            }, null, 5000, 5000);
        }

        /// <summary>
        /// With no argument it stops whatever timer is current. With a timer it stops the current
        /// one only if it is that same timer, so a stale callback cannot cancel a newer poll.
        /// </summary>
        private void StopPolling(Timer only = null)
        {
            lock (_pollLock)
                if (_pollTimer != null && (only == null || only == _pollTimer)) { _pollTimer.Dispose(); _pollTimer = null; }
        }

        /// <summary>
        /// Ends first-run setup: marks it done and saves before deploying, so the onboarding screen
        /// stays hidden on the next start even if the pack deployment fails.
        /// </summary>
        private void FinishOnboarding()
        {
            _cfg.Onboarded = true;
            _cfg.Save();
            // Polling stops here because the lights it updates are on the panel being hidden.
            StopPolling();
            if (_onboard != null) _onboard.Visibility = Visibility.Collapsed;

            // pack se razmešta već ovde
            var err = PackManager.DeployToWorkDir(_cfg);
            Status(string.IsNullOrEmpty(err) ? "pack razmešten u radni folder" : "Greška: " + err);
        }

        // ------------------------------------------------------------ nivo pristupa

        private void OnScopeChanged() { if (!_loading) ShowScopeText(); }

        /// <summary>
        /// Shows the scope from the current, possibly unsaved, radio choice and the text box path
        /// rather than from the saved config, so the preview matches what Save would store. It
        /// falls back to _cfg.WorkDir only when the text box is missing. Typing in the box alone
        /// does not refresh it; Browse, Save and the radio buttons do.
        /// </summary>
        private void ShowScopeText()
        {
            // Only a checked full-scope radio button gives "full"; any other state, including a
            // missing control, gives "folder".
            var scope = _rbFull != null && _rbFull.IsChecked == true ? "full" : "folder";
            var wd = _txWorkDir != null ? _txWorkDir.Text : _cfg.WorkDir;
            if (_tbScopeExplain != null) _tbScopeExplain.Text = OrtakScope.Explain(scope, wd);
            if (_tbScopeNow != null) _tbScopeNow.Text = "Trenutni nivo: " + OrtakScope.Title(scope) + "   ·   " + wd;
        }

        /// <summary>
        /// Lets the user pick the working folder with the Windows Forms folder dialog. The choice
        /// goes into the text box only; it reaches the config and the disk only when Save is
        /// pressed.
        /// </summary>
        private void BrowseFolder()
        {
            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Izaberite folder u kome Ortak radi";
                dlg.ShowNewFolderButton = true;
                // Starts the dialog at the current folder when that folder exists. A path that
                // makes Directory.Exists throw is ignored, and the dialog opens at its default
                // location.
                try { if (Directory.Exists(_txWorkDir.Text)) dlg.SelectedPath = _txWorkDir.Text; }
                catch { }
                // Cancel leaves the text box and the preview unchanged.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _txWorkDir.Text = dlg.SelectedPath;
                    ShowScopeText();
                }
            }
        }

        /// <summary>
        /// Copies every control back into the config, saves it, then redeploys the pack to the
        /// possibly new working folder. Saving comes first, so the settings persist even if
        /// deployment fails.
        /// </summary>
        private void SaveSettings()
        {
            // Text is trimmed and null becomes empty. For example, "  C:\Work  " is stored as
            // "C:\Work".
            _cfg.WorkDir = (_txWorkDir.Text ?? "").Trim();
            _cfg.CompanyName = (_txCompany.Text ?? "").Trim();
            _cfg.CompanyField = (_txField.Text ?? "").Trim();
            _cfg.ContactEmail = (_txEmail.Text ?? "").Trim();
            _cfg.Scope = _rbFull.IsChecked == true ? "full" : "folder";
            _cfg.AutoCheckUpdates = _ckAutoUpdate.IsChecked == true;
            // The combo index is converted back to a level string; an index of -1 (no selection)
            // maps to Off through the default case.
            _cfg.Learning = LearningFromIndex(_cbLearning.SelectedIndex);
            _cfg.Save();

            var err = PackManager.DeployToWorkDir(_cfg);
            // The inline label next to Save shows the outcome in the Ok green or the Bad red, in
            // addition to the status bar.
            if (_tbSaved != null)
            {
                _tbSaved.Text = string.IsNullOrEmpty(err) ? "sačuvano" : "greška: " + err;
                _tbSaved.Foreground = Brush(string.IsNullOrEmpty(err) ? "#3FB950" : "#F85149");
            }
            ShowScopeText();
            // The pending count is recomputed because a new working folder or level may change
            // what LearningLoop counts.
            RefreshLearnState();
            Status(string.IsNullOrEmpty(err) ? "podešavanja sačuvana" : "Greška: " + err);
        }

        // ------------------------------------------------------------ petlja učenja

        private static string LearningFromIndex(int i)
        {
            switch (i)
            {
                case 1: return LearningLoop.Anon;
                case 2: return LearningLoop.Full;
                default: return LearningLoop.Off;
            }
        }

        /// <summary>
        /// Shows what each learning level would send, based on the combo's current index and not on
        /// the saved level. It does nothing if either control is missing.
        /// </summary>
        private void OnLearningChanged()
        {
            if (_tbLearnWarn == null || _cbLearning == null) return;
            switch (_cbLearning.SelectedIndex)
            {
                case 1:
                    _tbLearnWarn.Text = "Šalje se samo vrsta praznine, oblast i ocena težine. Naziv firme se ne šalje — "
                                      + "samo otisak, da bismo znali da su zapisi iz iste firme.";
                    break;
                case 2:
                    _tbLearnWarn.Text = "Opis pišete vi ili agent svojim rečima i može da sadrži imena projekata i klijenata. "
                                      + "Uključite samo ako vam to odgovara.";
                    break;
                default:
                    _tbLearnWarn.Text = "Ništa se ne šalje. Beleške ostaju u vašem radnom folderu.";
                    break;
            }
        }

        /// <summary>
        /// Shows how many records wait to be sent and when the last send happened. For example, 3
        /// pending with no LastSync gives '3 zapisa čeka · poslednje slanje: nikad'.
        /// </summary>
        private void RefreshLearnState()
        {
            if (_tbLearnState == null) return;
            int n = LearningLoop.Pending(_cfg);
            var last = string.IsNullOrEmpty(_cfg.LastSync) ? "nikad" : _cfg.LastSync;
            _tbLearnState.Text = n + " zapisa čeka   ·   poslednje slanje: " + last;
        }

        /// <summary>
        /// Sends pending learning records on a background thread. It uses the saved level in _cfg,
        /// not the combo, so a level chosen but not yet saved has no effect until Save is pressed.
        /// </summary>
        private void SyncLearningAsync()
        {
            // With the Off level, the method only shows this hint and sends nothing.
            if (_cfg.Learning == LearningLoop.Off)
            {
                Status("Petlja učenja je isključena — prvo izaberite šta se šalje, pa Sačuvaj.");
                return;
            }
            Status("šaljem beleške…");
            new Thread(() =>
            {
                string err;
                // A count of zero or more means success, and a negative count means failure with
                // the reason in err. For example, sent = 0 shows 'poslato: 0 zapisa'.
                int sent = LearningLoop.Sync(_cfg, out err);
                try
                {
                    Win.Dispatcher.Invoke(() =>
                    {
                        Status(sent >= 0 ? "poslato: " + sent + " zapisa" : "Slanje nije uspelo: " + err);
                        // The pending count is refreshed after both success and failure.
                        RefreshLearnState();
                    });
                }
                catch { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Opens the gaps file in the program Windows associates with its type, through shell
        /// execution. A missing or empty path gives a hint instead of an error.
        /// </summary>
        private void OpenGaps()
        {
            var f = LearningLoop.GapsFile(_cfg);
            if (string.IsNullOrEmpty(f) || !File.Exists(f)) { Status("Još nema beleški — agent ih upisuje dok radi."); return; }
            try { Process.Start(new ProcessStartInfo { FileName = f, UseShellExecute = true }); }
            catch { Status("Ne mogu da otvorim: " + f); }
        }

        // ------------------------------------------------------------ ažuriranje

        private void CheckUpdateAsync(bool loud)
        {
            if (loud) Status("proveravam ažuriranje…");
            new Thread(() =>
            {
                // The network check runs on the background thread; all UI changes happen inside
                // the dispatcher call below.
                var info = PackManager.CheckForUpdate(_cfg);
                try
                {
                    Win.Dispatcher.Invoke(() =>
                    {
                        // A reported error ends handling before the availability test, so a failed
                        // check never shows the update bar.
                        if (!string.IsNullOrEmpty(info.Error))
                        {
                            if (loud) Status("Provera nije uspela: " + info.Error);
                            return;
                        }
                        // An available version equal to the skipped one is treated like no update.
                        // A loud check in that case says the user has the latest version.
                        if (info.Available && info.Latest != _cfg.SkipVersion)
                        {
                            // Remembered so that the Install and Later buttons act on exactly this
                            // offer.
                            _pendingUpdate = info;
                            if (_tbUpdate != null)
                                _tbUpdate.Text = "Dostupna je nova verzija packa — v" + info.Latest
                                               + (string.IsNullOrEmpty(info.Notes) ? "" : "   ·   " + info.Notes);
                            if (_updateBar != null) _updateBar.Visibility = Visibility.Visible;
                            Status("dostupno ažuriranje v" + info.Latest);
                        }
                        else if (loud)
                        {
                            Status("Imate najnoviju verziju.");
                        }
                    });
                }
                catch { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Downloads and installs the offered pack on a background thread. The offer is copied into
        /// a local variable first, so the thread keeps working on it even if _pendingUpdate is
        /// replaced or cleared in the meantime.
        /// </summary>
        private void InstallUpdateAsync()
        {
            // Nothing happens unless an update bar was shown by a successful check.
            if (_pendingUpdate == null) return;
            Status("preuzimam i instaliram pack v" + _pendingUpdate.Latest + "…");
            var info = _pendingUpdate;
            new Thread(() =>
            {
                var err = PackManager.DownloadAndInstall(info, _cfg);
                try
                {
                    Win.Dispatcher.Invoke(() =>
                    {
                        if (string.IsNullOrEmpty(err))
                        {
                            _pendingUpdate = null;
                            if (_updateBar != null) _updateBar.Visibility = Visibility.Collapsed;
                            // LoadIntoUi re-reads the config to show the new pack version and
                            // notes. It also resets the settings fields to their saved values.
                            LoadIntoUi();
                            Status("pack ažuriran na v" + _cfg.PackVersion);
                        }
                        else
                        {
                            Status("Ažuriranje nije uspelo: " + err);
                        }
                    });
                }
                catch { }
            }) { IsBackground = true }.Start();
        }

        // ------------------------------------------------------------ pokretanje

        private void StartAgent()
        {
            // razmesti pack pre nego što ga agent otvori
            var dep = PackManager.DeployToWorkDir(_cfg);
            if (!string.IsNullOrEmpty(dep)) { Status("Greška: " + dep); return; }
            var err = Launcher.StartAgent(_cfg);
            Status(string.IsNullOrEmpty(err) ? "agent pokrenut" : "Greška: " + err);
        }

        /// <summary>
        /// All user feedback goes through this single status line; it does nothing if the status
        /// element is missing.
        /// </summary>
        private void Status(string s) { if (_tbStatus != null) _tbStatus.Text = s; }

        /// <summary>
        /// Parses a colour string such as "#3FB950"; with six hex digits the alpha is fully opaque.
        /// A new brush is created on each call.
        /// </summary>
        private static SolidColorBrush Brush(string hex)
        {
            return new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(hex));
        }

        // ------------------------------------------------------------ UI

        private const string Xaml = @"
<Window xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
        xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
        Title='Ortak' Height='720' Width='860'
        WindowStyle='None' AllowsTransparency='False' ResizeMode='CanResize'
        WindowStartupLocation='CenterScreen' Background='#14202B'
        FontFamily='Segoe UI' UseLayoutRounding='True' SnapsToDevicePixels='True'>

  <Window.Resources>

    <!-- ============ boje ============ -->
    <SolidColorBrush x:Key='Bg'        Color='#14202B'/>
    <SolidColorBrush x:Key='Panel'     Color='#1B2733'/>
    <SolidColorBrush x:Key='Card'      Color='#22303E'/>
    <SolidColorBrush x:Key='Line'      Color='#2E3F4F'/>
    <SolidColorBrush x:Key='Text'      Color='#E6EDF3'/>
    <SolidColorBrush x:Key='Muted'     Color='#8FA3B5'/>
    <SolidColorBrush x:Key='Faint'     Color='#66798B'/>
    <SolidColorBrush x:Key='Accent'    Color='#FF7300'/>
    <SolidColorBrush x:Key='Ok'        Color='#3FB950'/>
    <SolidColorBrush x:Key='Warn'      Color='#D29922'/>
    <SolidColorBrush x:Key='Bad'       Color='#F85149'/>

    <!-- ============ dugmad ============ -->
    <Style x:Key='Btn' TargetType='Button'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='Background' Value='#2A3A4A'/>
      <Setter Property='BorderThickness' Value='0'/>
      <Setter Property='Padding' Value='14,8'/>
      <Setter Property='FontSize' Value='13'/>
      <Setter Property='Cursor' Value='Hand'/>
      <Setter Property='Template'>
        <Setter.Value>
          <ControlTemplate TargetType='Button'>
            <Border x:Name='b' Background='{TemplateBinding Background}' CornerRadius='7'
                    Padding='{TemplateBinding Padding}' SnapsToDevicePixels='True'>
              <ContentPresenter HorizontalAlignment='Center' VerticalAlignment='Center'/>
            </Border>
            <ControlTemplate.Triggers>
              <Trigger Property='IsMouseOver' Value='True'>
                <Setter TargetName='b' Property='Opacity' Value='0.86'/>
              </Trigger>
              <Trigger Property='IsEnabled' Value='False'>
                <Setter TargetName='b' Property='Opacity' Value='0.4'/>
              </Trigger>
            </ControlTemplate.Triggers>
          </ControlTemplate>
        </Setter.Value>
      </Setter>
    </Style>

    <Style x:Key='BtnPrimary' TargetType='Button' BasedOn='{StaticResource Btn}'>
      <Setter Property='Background' Value='#FF7300'/>
      <Setter Property='Foreground' Value='#FFFFFF'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
      <Setter Property='Padding' Value='18,11'/>
      <Setter Property='FontSize' Value='14'/>
    </Style>

    <Style x:Key='BtnGhost' TargetType='Button' BasedOn='{StaticResource Btn}'>
      <Setter Property='Background' Value='#243342'/>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='Padding' Value='11,6'/>
      <Setter Property='FontSize' Value='12'/>
    </Style>

    <Style x:Key='BtnTitle' TargetType='Button'>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='Background' Value='Transparent'/>
      <Setter Property='BorderThickness' Value='0'/>
      <Setter Property='Width' Value='42'/>
      <Setter Property='Height' Value='32'/>
      <Setter Property='FontSize' Value='14'/>
      <Setter Property='Cursor' Value='Hand'/>
      <Setter Property='Template'>
        <Setter.Value>
          <ControlTemplate TargetType='Button'>
            <Border x:Name='b' Background='{TemplateBinding Background}'>
              <ContentPresenter HorizontalAlignment='Center' VerticalAlignment='Center'/>
            </Border>
            <ControlTemplate.Triggers>
              <Trigger Property='IsMouseOver' Value='True'>
                <Setter TargetName='b' Property='Background' Value='#2A3A4A'/>
                <Setter Property='Foreground' Value='#E6EDF3'/>
              </Trigger>
            </ControlTemplate.Triggers>
          </ControlTemplate>
        </Setter.Value>
      </Setter>
    </Style>

    <!-- ============ polja ============ -->
    <Style TargetType='TextBox'>
      <Setter Property='Background' Value='#1B2733'/>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='CaretBrush' Value='#FF7300'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='BorderThickness' Value='1'/>
      <Setter Property='Padding' Value='9,7'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <Style TargetType='ComboBox'>
      <Setter Property='Background' Value='#1B2733'/>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='Padding' Value='8,6'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <Style TargetType='RadioButton'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='13'/>
      <Setter Property='Margin' Value='0,0,0,4'/>
    </Style>

    <Style TargetType='CheckBox'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <!-- ============ tipografija ============ -->
    <Style x:Key='H1' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='19'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
    </Style>
    <Style x:Key='H2' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='14'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
      <Setter Property='Margin' Value='0,0,0,10'/>
    </Style>
    <Style x:Key='Lbl' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='FontSize' Value='12'/>
      <Setter Property='Margin' Value='0,0,0,4'/>
    </Style>
    <Style x:Key='Hint' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#66798B'/>
      <Setter Property='FontSize' Value='11.5'/>
      <Setter Property='TextWrapping' Value='Wrap'/>
      <Setter Property='Margin' Value='0,6,0,0'/>
    </Style>

    <!-- ============ kartica ============ -->
    <Style x:Key='CardBorder' TargetType='Border'>
      <Setter Property='Background' Value='#22303E'/>
      <Setter Property='CornerRadius' Value='11'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='BorderThickness' Value='1'/>
      <Setter Property='Padding' Value='20'/>
      <Setter Property='Margin' Value='0,0,0,14'/>
    </Style>

  </Window.Resources>

  <!-- ================= KOSTUR ================= -->
  <Grid>
    <Grid.RowDefinitions>
      <RowDefinition Height='46'/>   <!-- naslovna traka -->
      <RowDefinition Height='Auto'/> <!-- traka za ažuriranje -->
      <RowDefinition Height='*'/>    <!-- sadržaj -->
      <RowDefinition Height='30'/>   <!-- statusna traka -->
    </Grid.RowDefinitions>

    <!-- === naslovna traka === -->
    <Border x:Name='TitleBar' Grid.Row='0' Background='#14202B'>
      <Grid>
        <StackPanel Orientation='Horizontal' VerticalAlignment='Center' Margin='16,0,0,0'>
          <Border Width='22' Height='22' CornerRadius='6' Background='#FF7300' Margin='0,0,10,0'>
            <TextBlock Text='O' Foreground='#14202B' FontWeight='Bold' FontSize='13'
                       HorizontalAlignment='Center' VerticalAlignment='Center'/>
          </Border>
          <TextBlock Text='Ortak' Foreground='#E6EDF3' FontSize='14.5' FontWeight='SemiBold'
                     VerticalAlignment='Center'/>
          <TextBlock x:Name='TbVersion' Text='' Foreground='#66798B' FontSize='11.5'
                     VerticalAlignment='Center' Margin='10,2,0,0'/>
        </StackPanel>
        <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
          <Button x:Name='BtnMin'   Style='{StaticResource BtnTitle}' Content='&#x2013;'/>
          <Button x:Name='BtnClose' Style='{StaticResource BtnTitle}' Content='&#x2715;'/>
        </StackPanel>
      </Grid>
    </Border>

    <!-- === traka: dostupno ažuriranje === -->
    <Border x:Name='UpdateBar' Grid.Row='1' Background='#2A2013' BorderBrush='#5A4520'
            BorderThickness='0,1,0,1' Padding='16,10' Visibility='Collapsed'>
      <Grid>
        <StackPanel Orientation='Horizontal' VerticalAlignment='Center'>
          <TextBlock Text='&#x2B06;' Foreground='#FF7300' FontSize='14' Margin='0,0,10,0' VerticalAlignment='Center'/>
          <TextBlock x:Name='TbUpdate' Foreground='#E6EDF3' FontSize='13' VerticalAlignment='Center'/>
        </StackPanel>
        <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
          <Button x:Name='BtnUpdateLater' Style='{StaticResource BtnGhost}' Content='Ne sad' Margin='0,0,8,0'/>
          <Button x:Name='BtnUpdateNow'   Style='{StaticResource Btn}' Background='#FF7300'
                  Foreground='#FFFFFF' Content='Instaliraj' Padding='14,6'/>
        </StackPanel>
      </Grid>
    </Border>

    <!-- === sadržaj === -->
    <ScrollViewer Grid.Row='2' VerticalScrollBarVisibility='Auto' Padding='22,20,22,10'
                  Background='#1B2733'>
      <StackPanel x:Name='Content'>

        <!-- ===== 1. Mozak: Claude nalog ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <Grid Margin='0,0,0,12'>
              <TextBlock Text='Claude nalog' Style='{StaticResource H2}' Margin='0'/>
              <Button x:Name='BtnRefresh' Style='{StaticResource BtnGhost}' Content='Osveži'
                      HorizontalAlignment='Right'/>
            </Grid>
            <StackPanel Orientation='Horizontal' Margin='0,0,0,10'>
              <Ellipse x:Name='DotBrain' Width='9' Height='9' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,9,0'/>
              <TextBlock x:Name='TbBrain' Text='proveravam…' Foreground='#E6EDF3' FontSize='13'
                         VerticalAlignment='Center'/>
            </StackPanel>
            <StackPanel Orientation='Horizontal'>
              <Button x:Name='BtnGetClaude' Style='{StaticResource BtnGhost}' Content='Uzmi pretplatu' Margin='0,0,8,0'/>
              <Button x:Name='BtnInstall'   Style='{StaticResource BtnGhost}' Content='Instaliraj Claude Code' Margin='0,0,8,0'/>
              <Button x:Name='BtnSignIn'    Style='{StaticResource BtnGhost}' Content='Prijavi se'/>
            </StackPanel>
            <TextBlock Style='{StaticResource Hint}'
                       Text='Ortak koristi Claude pretplatu vaše firme. Pretplatu plaćate Anthropic-u direktno — mi je ne preprodajemo i nemamo pristup vašem nalogu.'/>
          </StackPanel>
        </Border>

        <!-- ===== 2. Pokretanje ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Pokreni agenta' Style='{StaticResource H2}'/>
            <StackPanel Orientation='Horizontal'>
              <Button x:Name='BtnStart' Style='{StaticResource BtnPrimary}' Content='Pokreni Ortak' Margin='0,0,10,0'/>
              <Button x:Name='BtnCowork' Style='{StaticResource Btn}' Content='Otvori Cowork' Margin='0,0,10,0'/>
              <Button x:Name='BtnFolder' Style='{StaticResource Btn}' Content='Otvori radni folder'/>
            </StackPanel>
            <TextBlock x:Name='TbScopeNow' Style='{StaticResource Hint}' Text=''/>
          </StackPanel>
        </Border>

        <!-- ===== 3. Podešavanja ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Podešavanja' Style='{StaticResource H2}'/>

            <TextBlock Text='Radni folder' Style='{StaticResource Lbl}'/>
            <Grid Margin='0,0,0,14'>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <TextBox x:Name='TxWorkDir' Grid.Column='0'/>
              <Button x:Name='BtnBrowse' Grid.Column='1' Style='{StaticResource Btn}'
                      Content='Izaberi…' Margin='8,0,0,0'/>
            </Grid>

            <TextBlock Text='Nivo pristupa' Style='{StaticResource Lbl}'/>
            <RadioButton x:Name='RbFolder' GroupName='scope' Content='Samo radni folder  (preporučeno)'/>
            <RadioButton x:Name='RbFull'   GroupName='scope' Content='Ceo računar'/>
            <TextBlock x:Name='TbScopeExplain' Style='{StaticResource Hint}' Text=''/>

            <Rectangle Height='1' Fill='#2E3F4F' Margin='0,18,0,16'/>

            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='16'/>
                <ColumnDefinition Width='*'/>
              </Grid.ColumnDefinitions>
              <StackPanel Grid.Column='0'>
                <TextBlock Text='Naziv firme' Style='{StaticResource Lbl}'/>
                <TextBox x:Name='TxCompany'/>
              </StackPanel>
              <StackPanel Grid.Column='2'>
                <TextBlock Text='Delatnost' Style='{StaticResource Lbl}'/>
                <TextBox x:Name='TxField'/>
              </StackPanel>
            </Grid>

            <TextBlock Text='Mejl adresa' Style='{StaticResource Lbl}' Margin='0,14,0,4'/>
            <TextBox x:Name='TxEmail'/>
            <TextBlock Style='{StaticResource Hint}'
                       Text='Isti mejl unesite i u aplikaciju za govor-u-tekst — to je jedina veza između te aplikacije i Ortaka. Izdiktirani tekst tada stiže pravo na clipboard ovog računara.'/>

            <StackPanel Orientation='Horizontal' Margin='0,18,0,0'>
              <Button x:Name='BtnSave' Style='{StaticResource BtnPrimary}' Content='Sačuvaj' Margin='0,0,10,0'/>
              <TextBlock x:Name='TbSaved' Foreground='#3FB950' FontSize='12.5'
                         VerticalAlignment='Center' Text=''/>
            </StackPanel>
          </StackPanel>
        </Border>

        <!-- ===== 4. Petlja učenja ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Petlja učenja' Style='{StaticResource H2}'/>
            <TextBlock Style='{StaticResource Hint}' Margin='0,0,0,12'
                       Text='Ortak beleži šta mu je u vašoj firmi nedostajalo — koji alat nije imao, oko čega ste se mučili, šta je morao sam da doda. Te beleške nam pomažu da napravimo bolju sledeću verziju za sve. Ništa ne napušta ovaj računar dok to sami ne uključite.'/>

            <TextBlock Text='Šta se šalje' Style='{StaticResource Lbl}'/>
            <ComboBox x:Name='CbLearning' Width='330' HorizontalAlignment='Left'>
              <ComboBoxItem Content='Ništa — sve ostaje na ovom računaru'/>
              <ComboBoxItem Content='Anonimno — vrsta praznine, oblast, težina'/>
              <ComboBoxItem Content='Anonimno + opis svojim rečima'/>
            </ComboBox>
            <TextBlock x:Name='TbLearnWarn' Style='{StaticResource Hint}' Text=''/>

            <StackPanel Orientation='Horizontal' Margin='0,14,0,0'>
              <Button x:Name='BtnSyncNow' Style='{StaticResource Btn}' Content='Pošalji sada' Margin='0,0,10,0'/>
              <Button x:Name='BtnOpenGaps' Style='{StaticResource BtnGhost}' Content='Pogledaj beleške' Margin='0,0,10,0'/>
              <TextBlock x:Name='TbLearnState' Foreground='#8FA3B5' FontSize='12.5'
                         VerticalAlignment='Center' Text=''/>
            </StackPanel>
          </StackPanel>
        </Border>

        <!-- ===== 5. Verzija i ažuriranje ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Verzija' Style='{StaticResource H2}'/>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
              </Grid.ColumnDefinitions>
              <StackPanel Grid.Column='0'>
                <TextBlock x:Name='TbAppVer'  Foreground='#E6EDF3' FontSize='13' Margin='0,0,0,5'/>
                <TextBlock x:Name='TbPackVer' Foreground='#E6EDF3' FontSize='13'/>
              </StackPanel>
              <StackPanel Grid.Column='1' Orientation='Horizontal' HorizontalAlignment='Right'
                          VerticalAlignment='Center'>
                <CheckBox x:Name='CkAutoUpdate' Content='Proveravaj sam' VerticalAlignment='Center' Margin='0,0,12,0'/>
                <Button x:Name='BtnCheckUpdate' Style='{StaticResource Btn}' Content='Proveri sada'/>
              </StackPanel>
            </Grid>
            <TextBlock x:Name='TbPackNotes' Style='{StaticResource Hint}' Text=''/>
          </StackPanel>
        </Border>

        <TextBlock Style='{StaticResource Hint}' Margin='2,0,0,20'
                   Text='Ortak je AI alat. Odgovore proveravajte pre nego što ih pošaljete napolje ili po njima donesete odluku.  ·  TalmeRex DOO'/>

      </StackPanel>
    </ScrollViewer>

    <!-- === statusna traka === -->
    <Border Grid.Row='3' Background='#14202B' BorderBrush='#2E3F4F' BorderThickness='0,1,0,0'>
      <TextBlock x:Name='TbStatus' Foreground='#66798B' FontSize='11.5'
                 VerticalAlignment='Center' Margin='16,0,0,0' Text='spreman'/>
    </Border>

    <!-- ================= PRVI EKRAN (onboarding) ================= -->
    <Border x:Name='Onboard' Grid.RowSpan='4' Background='#14202B' Visibility='Collapsed'>
      <Grid Margin='60,40,60,40'>
        <Grid.RowDefinitions>
          <RowDefinition Height='Auto'/>
          <RowDefinition Height='*'/>
          <RowDefinition Height='Auto'/>
        </Grid.RowDefinitions>

        <StackPanel Grid.Row='0' Margin='0,0,0,26'>
          <TextBlock Text='Dobrodošao, Ortak je skoro spreman' Style='{StaticResource H1}'/>
          <TextBlock Style='{StaticResource Hint}' Margin='0,8,0,0' FontSize='13'
                     Text='Tri koraka, jednom zauvek. Mozak agenta je Claude pretplata vaše firme — plaćate je Anthropic-u direktno.'/>
        </StackPanel>

        <StackPanel Grid.Row='1'>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot1' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='1.  Claude pretplata' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep1' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Firma uzima Claude Pro ili Team nalog kod Anthropic-a.'/>
              </StackPanel>
              <Button x:Name='BtnStep1' Grid.Column='2' Style='{StaticResource Btn}' Content='Uzmi Claude'/>
            </Grid>
          </Border>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot2' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='2.  Claude Code na ovom računaru' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep2' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Zvanični Anthropic instaler. Ne traži Node.js.'/>
              </StackPanel>
              <Button x:Name='BtnStep2' Grid.Column='2' Style='{StaticResource Btn}' Content='Instaliraj'/>
            </Grid>
          </Border>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot3' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='3.  Prijava' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep3' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Otvara se pretraživač, prijavite se svojim nalogom.'/>
              </StackPanel>
              <Button x:Name='BtnStep3' Grid.Column='2' Style='{StaticResource Btn}' Content='Prijavi se'/>
            </Grid>
          </Border>

        </StackPanel>

        <Grid Grid.Row='2'>
          <TextBlock x:Name='TbOnbStatus' Foreground='#66798B' FontSize='12'
                     VerticalAlignment='Center'/>
          <Button x:Name='BtnOnbDone' Style='{StaticResource BtnPrimary}' Content='Nastavi'
                  HorizontalAlignment='Right'/>
        </Grid>
      </Grid>
    </Border>

  </Grid>
</Window>";
    }
}
