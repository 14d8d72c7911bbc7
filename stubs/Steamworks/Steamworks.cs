// Stand-in for Facepunch.Steamworks (SteamClient, SteamFriends overlay event, achievements, Workshop upload): a plain stand-in; Init succeeds (unless a test sets InitFailure), achievements are kept in memory, and a Workshop submit succeeds only if its content folder and preview file exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }
        public static bool IsLoggedOn { get; private set; }
        public static uint AppId { get; private set; }

        // Test API: when set, Init throws it, as the library does when Steam is not running.
        public static Exception InitFailure;

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            if (InitFailure != null) throw InitFailure;
            AppId = appid;
            IsValid = IsLoggedOn = true;
        }

        public static void Shutdown()
        {
            IsValid = IsLoggedOn = false;
        }
    }

    public static class SteamFriends
    {
        public static event Action OnGameOverlayActivated;

        // Test/host API: the player opened (or closed) the overlay.
        public static void RaiseGameOverlayActivated() => OnGameOverlayActivated?.Invoke();
    }
}

namespace Steamworks.Data
{
    public struct Achievement
    {
        // Test API: the identifiers of every achievement triggered, in order.
        public static readonly List<string> Triggered = new List<string>();

        public string Identifier { get; }

        public Achievement(string name)
        {
            Identifier = name;
        }

        public bool Trigger(bool apply = true)
        {
            Triggered.Add(Identifier);
            return true;
        }
    }

    public struct PublishedFileId
    {
        public ulong Value;
    }
}

namespace Steamworks.Ugc
{
    public struct PublishResult
    {
        public bool Success;
        public bool NeedsWorkshopAgreement;
        public Steamworks.Data.PublishedFileId FileId;
    }

    // Each With call returns a changed copy, as the library's builder does.
    public struct Editor
    {
        // Test API: every item submitted successfully, in order.
        public static readonly List<Editor> Submitted = new List<Editor>();
        private static ulong lastFileId;

        public string Title, Description, ContentFolder, PreviewFile;
        public bool IsPublic;
        public List<string> Tags;

        public static Editor NewCommunityFile => new Editor { Tags = new List<string>() };

        public Editor WithTag(string tag)
        {
            Editor copy = this;
            copy.Tags = new List<string>(Tags ?? new List<string>()) { tag };
            return copy;
        }

        public Editor WithTitle(string title) { Editor copy = this; copy.Title = title; return copy; }
        public Editor WithDescription(string description) { Editor copy = this; copy.Description = description; return copy; }
        public Editor WithContent(string folderName) { Editor copy = this; copy.ContentFolder = folderName; return copy; }
        public Editor WithPreviewFile(string previewFile) { Editor copy = this; copy.PreviewFile = previewFile; return copy; }
        public Editor WithPublicVisibility() { Editor copy = this; copy.IsPublic = true; return copy; }

        public Task<PublishResult> SubmitAsync()
        {
            PublishResult result = new PublishResult();
            if (ContentFolder != null && Directory.Exists(ContentFolder) && PreviewFile != null && File.Exists(PreviewFile))
            {
                result.Success = true;
                result.FileId = new Steamworks.Data.PublishedFileId { Value = ++lastFileId };
                Submitted.Add(this);
            }
            return Task.FromResult(result);
        }
    }
}
