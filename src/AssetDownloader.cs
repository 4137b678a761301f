/*
 * Defines the shared contract for downloading one asset. Subclasses drive a protected State (Idle,
 * Ready, Downloading, Complete, Error) through StartNew, Start, Update, Stop, Reset and Quit, and
 * the base class exposes read-only views of that state. Progress and byte counts are read straight
 * from the AssetInfo, so they are only as current as the subclass keeps bytesDownloaded.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using QuabeRex;

public abstract class AssetDownloader {
    public enum ErrorType {
        None,
        Network,
        Disk
    }

    protected enum State {
        Idle,
        Ready,
        Downloading,
        Complete,
        Error
    }

    protected AssetInfo _asset;
    protected int _timeout;

    /// <summary>
    /// Has no initializer, so a new downloader starts in Idle, the first enum member. StartNew
    /// requires Idle before it accepts an asset.
    /// </summary>
    protected State _state;
    protected ErrorType _error;
    protected string _errorMessage;

    // Synchronize members
    public virtual AssetInfo Asset {
        get { return _asset; }
    }

    public virtual int BytesDownloaded {
        get { return _asset != null ? _asset.bytesDownloaded : 0; }
    }

    public virtual float Progress {
        get { return _asset != null ? _asset.DownloadProgress : 0; }
    }


    // Asynchronous members
    public virtual ErrorType Error {
        get { return _error; }
    }

    public virtual string ErrorMessage {
        get { return Error != ErrorType.None ? _errorMessage : null; }
    }

    public virtual bool IsDownloading {
        get { return _state == State.Downloading; }
    }

    public virtual bool IsComplete {
        get { return _state == State.Complete; }
    }

    public virtual bool IsError {
        get { return _state == State.Error; }
    }

    public virtual bool IsIdle {
        get { return _state == State.Idle; }
    }


    public abstract void StartNew(AssetInfo asset, int timeout = 15);
    public abstract void Start();
    public abstract void Update();
    public abstract void Stop();
    public abstract void Reset();
    public abstract void Quit();
}
