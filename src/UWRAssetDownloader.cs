/*
 * Downloads one asset with UnityWebRequest. Start requests only the bytes still missing, and
 * Update tracks progress and applies the no-progress timeout. When the request ends, Update saves
 * the data and checks the finished file before moving it to localFile. Stop and Reset save
 * whatever has arrived, so the next Start resumes from the file's new length.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using QuabeRex;

/// <summary>
/// Advances only when the caller calls Update each frame. Received bytes stay in memory until the
/// request ends or is stopped, then they are written to disk; a failed request writes nothing.
/// </summary>
public class UWRAssetDownloader : AssetDownloader {
    private UnityWebRequest _loader;

    private int _bytesStart;
    private float _timeCount;

    public UWRAssetDownloader(AssetInfo asset = null, int timeout = 15) {
        StartNew(asset, timeout);
    }

    public override void StartNew(AssetInfo asset, int timeout = 15) {
        if (IsIdle && asset != null) {
            _asset = asset;
            _timeout = timeout;
            _state = State.Ready;
            Start();
        }
    }

    public override void Start() {
        if (_state == State.Ready || _state == State.Error) {
            _error = ErrorType.None;
            _timeCount = 0;
            _state = State.Downloading;

            _asset.EnsureBytesDownloaded();
            _bytesStart = _asset.bytesDownloaded;

            // When the download file is already complete, no request is sent, and the next Update
            // goes straight to the checksum step.
            if (_bytesStart < _asset.size) {
                _loader = UnityWebRequest.Get(_asset.serverFile);
                if (_bytesStart > 0) {
                    // Only a resumed download gets a range header; for example, 2048 bytes on disk
                    // sends "bytes=2048-".
                    _loader.SetRequestHeader("RANGE", "bytes=" + _bytesStart + "-");
                }
                _loader.Send();
            }
        }
    }

    public override void Update() {
        if (_state == State.Downloading) {
            if (_loader != null) {
                if (!_loader.isDone) {
                    int bytesDownloaded = _asset.bytesDownloaded;
                    // Progress is the resume offset plus the bytes this request has received, for
                    // example 2048 + 500 = 2548.
                    _asset.bytesDownloaded = _bytesStart + (int)_loader.downloadedBytes;
                    if (_timeout > 0) {
                        // _timeCount adds frame time only while the count is unchanged, and any
                        // progress resets it. So a timeout of 15 means 15 seconds without a new
                        // byte, not 15 seconds in total.
                        if (bytesDownloaded == _asset.bytesDownloaded) {
                            _timeCount += Time.deltaTime;
                            if (_timeCount > _timeout) {
                                // Stop saves the partial data and sets Ready with no error, so the
                                // Network error and Error state must be written after it.
                                Stop();
                                _error = ErrorType.Network;
                                _state = State.Error;
                            }
                        }
                        else {
                            _timeCount = 0;
                        }
                    }
                    return;
                }
                else {
                    // 下载结束，检查结果
                    if (_loader.isError || (_loader.responseCode != 200 && _loader.responseCode != 206)) {
                        // Reached on a transport failure or any status other than 200 (a full
                        // reply) or 206 (a range reply).
                        _error = ErrorType.Network;
                        _errorMessage = "[UAD] " + _loader.error;
                        _state = State.Error;
                        // Resets the count to what the file actually holds, since nothing from
                        // this request was written.
                        _asset.EnsureBytesDownloaded();
                    }
                    else {
                        SaveCurDataDownloaded(false);
                    }
                    _loader.Dispose();
                    _loader = null;
                }
            }

            if (_asset.bytesDownloaded >= _asset.size) {
                try {
                    if (_asset.hash != MTSecurity.Md5File(_asset.downloadFile)) {
                        File.Delete(_asset.downloadFile);
                        // Zeroing the count makes the next Start fetch the whole file again. Any
                        // exception in this block, including the checksum one, is reported as
                        // Disk.
                        _asset.bytesDownloaded = 0;
                        throw new Exception("Checksum failed!");
                    }

                    if (File.Exists(_asset.localFile)) {
                        File.Delete(_asset.localFile);
                    }
                    File.Move(_asset.downloadFile, _asset.localFile);

                    _asset.exists = true;
                    _state = State.Complete;
                }
                catch (Exception ex) {
                    _error = ErrorType.Disk;
                    _errorMessage = "[UAD] " + ex.Message;
                    _state = State.Error;
                }
            }
        }
    }

    public override void Stop() {
        if (IsDownloading) {
            if (_loader != null) {
                _loader.Abort();
                // ignoreError is true here, so a write failure cannot put the downloader into
                // Error just before it is set to Ready.
                SaveCurDataDownloaded(true);
                _loader.Dispose();
                _loader = null;
            }
            _error = ErrorType.None;
            _state = State.Ready;
        }
    }

    public override void Reset() {
        if (_state != State.Idle) {
            Stop();
            _timeCount = 0;
            _bytesStart = 0;
            _asset = null;
            _timeout = 0;
            _error = ErrorType.None;
            _state = State.Idle;
        }
    }

    public override void Quit() {
        Reset();
    }


    private void SaveCurDataDownloaded(bool ignoreError) {
        // The handler holds only this request's bytes, so they are written at _bytesStart, right
        // after what was on disk when the request began.
        byte[] data = _loader.downloadHandler.data;
        if (data != null && data.Length > 0) {
            FileStream writeStream = null;
            try {
                writeStream = new FileStream(_asset.downloadFile, FileMode.OpenOrCreate, FileAccess.Write);
                writeStream.Seek(_bytesStart, SeekOrigin.Begin);
                writeStream.Write(data, 0, data.Length);
            }
            catch (Exception ex) {
                if (!ignoreError) {
                    _error = ErrorType.Disk;
                    _errorMessage = "[UAD] " + ex.Message;
                    _state = State.Error;
                }
            }
            finally {
                if (writeStream != null) {
                    writeStream.Close();
                    writeStream = null;
                }
            }

            // Re-reads the count from the file length so it matches what was actually written.
            _asset.EnsureBytesDownloaded();
        }
    }
}
