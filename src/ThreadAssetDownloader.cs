/*
 * Downloads one asset on a single background thread that lives until Quit. It resumes a partial
 * file with an HTTP range request and moves the file to localFile once the checksum matches. Stop,
 * Reset and Quit only raise flags; the worker thread sees them between reads and applies them in
 * DoResetOrStop, so the public state changes later, not on return. Later StartNew or Start calls
 * reuse the same thread by setting the state to Downloading for its loop to pick up.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public class ThreadAssetDownloader : AssetDownloader {
    private Thread _loadingThread;
    private byte[] _loadingBuffer;

    private bool _isStopping;
    private bool _isResetting;
    private bool _isQuitting;

    public ThreadAssetDownloader(AssetInfo asset = null, int timeout = 15) {
        StartNew(asset, timeout);
    }

    // Synchronize members
    public override ErrorType Error {
        // Hides an error while a stop is pending. The base ErrorMessage reads this property, so
        // the message is hidden too.
        get { return _state == State.Error && !_isStopping ? _error : ErrorType.None; }
    }

    // Asynchronous members
    public override bool IsDownloading {
        get { return _state == State.Downloading && !_isStopping; }
    }

    public override bool IsComplete {
        get { return _state == State.Complete && !_isStopping; }
    }

    public override bool IsIdle {
        // Stays false from Quit until the thread has exited and cleared _isQuitting, so StartNew
        // is refused while the old thread winds down.
        get { return _state == State.Idle && !_isQuitting; }
    }


    public override void StartNew(AssetInfo asset, int timeout = 15) {
        DebugLogState("StartNew", asset);
        if (IsIdle && asset != null) {
            _asset = asset;
            _timeout = timeout;
            _state = State.Ready;
            Start();
        }
    }

    public override void Start() {
        DebugLogState("Start");
        if (_state == State.Ready || _state == State.Error) {
            if (!_isQuitting) {
                _error = ErrorType.None;
                _state = State.Downloading;
                // A thread left running from an earlier download is kept; its loop notices the
                // Downloading state on its next pass.
                if (_loadingThread == null) {
                    _loadingThread = new Thread(ThreadRun);
                    _loadingThread.Start();
                }
            }
        }
    }

    public override void Update() {
    }

    public override void Stop() {
        DebugLogState("Stop");
        if (IsDownloading) {
            _isStopping = true;
        }
    }

    public override void Reset() {
        DebugLogState("Reset");
        if (_state != State.Idle && !_isResetting) {
            _isStopping = true;
            _isResetting = true;
        }
    }

    public override void Quit() {
        DebugLogState("Quit");
        // With no thread there is nothing to signal, so Quit does nothing.
        if (_loadingThread != null && !_isQuitting) {
            _isStopping = true;
            _isResetting = true;
            _isQuitting = true;
        }
    }


    private void ThreadRun() {
        // When the state is not Downloading, the loop keeps calling DoResetOrStop without waiting,
        // so flags raised while Ready or Idle are still applied.
        while (!_isQuitting) {
            if (_state == State.Downloading) {

                // Results are built in locals and copied to the fields only if no stop has
                // arrived, so a stopped download never reports Complete or Error.
                State state = _state;
                ErrorType error = _error;

                Stream stream = null;
                FileStream writeStream = null;

                try {
                    // Write
                    error = ErrorType.Disk;
                    _asset.EnsureBytesDownloaded();

                    if (_asset.bytesDownloaded < _asset.size) {
                        writeStream = new FileStream(_asset.downloadFile, FileMode.OpenOrCreate, FileAccess.Write);
                        writeStream.Seek(_asset.bytesDownloaded, SeekOrigin.Begin);

                        // Read
                        error = ErrorType.Network;
                        HttpWebRequest request = WebRequest.Create(_asset.serverFile) as HttpWebRequest;
                        // Asks for bytes from the current file length onward. Example: with 1000
                        // of 5000 bytes on disk, the server is asked for byte 1000 to the end, and
                        // writing starts at file offset 1000.
                        request.AddRange(_asset.bytesDownloaded);

                        if (_timeout > 0) {
                            // Converts seconds to milliseconds, so 15 becomes 15000 ms, for both
                            // the response and each read. A value of zero or less keeps the
                            // library defaults.
                            request.Timeout = _timeout * 1000;
                            request.ReadWriteTimeout = request.Timeout;
                        }

                        stream = request.GetResponse().GetResponseStream();

                        if (_loadingBuffer == null) _loadingBuffer = new byte[4096];

                        int count = 0;
                        while (!_isStopping && (count = stream.Read(_loadingBuffer, 0, _loadingBuffer.Length)) > 0) {
                            // error is flipped around each write, so an exception is classed by
                            // the step that threw it. Opening or writing the file reports Disk;
                            // connecting or reading reports Network.
                            error = ErrorType.Disk;
                            writeStream.Write(_loadingBuffer, 0, count);
                            _asset.bytesDownloaded += count;
                            error = ErrorType.Network;
                        }
                    }

                    if (_asset.bytesDownloaded >= _asset.size) {
                        error = ErrorType.Disk;
                        if (writeStream != null) {
                            writeStream.Close();
                            writeStream = null;

                            if (!File.Exists(_asset.downloadFile))
                            {
                                Thread.Sleep(1000);
                            }
                        }

                        if (_asset.hash != MTSecurity.Md5File(_asset.downloadFile)) {
                            File.Delete(_asset.downloadFile);
                            throw new Exception("Checksum failed!");
                        }

                        if (File.Exists(_asset.localFile)) {
                            File.Delete(_asset.localFile);
                        }
                        File.Move(_asset.downloadFile, _asset.localFile);

                        _asset.exists = true;
                        state = State.Complete;
                    }
                    else if (!_isStopping) {
                        // A stream that ended short with no stop pending restarts the outer loop,
                        // which resumes from the new file length. The finally block still closes
                        // both streams first.
                        continue;
                    }
                }
                catch (Exception ex) {
                    state = State.Error;
                    _errorMessage = "[TAD] " + ex.Message;
                }
                finally {
                    if (stream != null) {
                        stream.Close();
                        stream = null;
                    }

                    if (writeStream != null) {
                        writeStream.Close();
                        writeStream = null;
                    }
                }

                // While a stop is pending, error and state are left for DoResetOrStop to
                // overwrite.
                if (!_isStopping) {
                    _error = error;
                    _state = state;
                }

                DebugLogState("Finish downloading");
            }

            DoResetOrStop();
        }

        DebugLogState("Will Quit");
        DoResetOrStop();

        _loadingThread = null;
        _isQuitting = false;
    }

    private void DoResetOrStop() {
        // Reset takes priority over a plain Stop. Reset drops the asset and returns to Idle, while
        // Stop keeps the asset and returns to Ready so that Start can resume.
        if (_isResetting) {
            DebugLogState("Will Reset");
            _asset = null;
            _timeout = 0;
            _error = ErrorType.None;
            _state = State.Idle;
            _isStopping = false;
            _isResetting = false;
        }
        else if (_isStopping) {
            DebugLogState("Will Stop");
            _error = ErrorType.None;
            _state = State.Ready;
            _isStopping = false;
        }
    }

    private void DebugLogState(string title, AssetInfo asset = null) {
        string tid = _loadingThread != null ? _loadingThread.ManagedThreadId.ToString() : "null";
        if (asset == null) asset = _asset;
        string aName = asset != null ? asset.name : "null";
    }
}
