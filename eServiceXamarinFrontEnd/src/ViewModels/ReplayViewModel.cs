/*
 * Builds a reply to an existing complaint. The subject, the comments and any picked attachments go
 * into one ReOpenComplaintRequest, which Reply sends through
 * App.complaintsManager.ReOpenComplaint; after that the app resets to HomeViewModel. Attachments
 * come from two pickers: a photo picker (UploadIos) and a file picker (UploadAndroid). Each pick
 * is size-checked before it is appended to its own list, and the file-picker path also filters by
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;

using ReactiveUI;
using Splat;

using System.IO;
using System.Net.Http;
using ModernHttpClient;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ReplayViewModel : ReactiveObject, IRoutableViewModel
    {
        public string UrlPathSegment => AppResources.Reply;
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Filled in place: the constructor sets the ID, the status and empty lists, the property
        /// subscriptions copy the text in, and the upload handlers append files.
        /// </summary>
        ReOpenComplaintRequest replyRequest;
        public ReactiveCommand<object, MediaFile> UploadIos { get; protected set; }
        public ReactiveCommand<object, FileData> UploadAndroid { get; protected set; }
        string _reply_subject;
        public string ReplySubject
        {
            get => _reply_subject;
            set => this.RaiseAndSetIfChanged(ref _reply_subject, value);
        }
        string _reply_comments;
        public string ReplyComments
        {
            get => _reply_comments;
            set => this.RaiseAndSetIfChanged(ref _reply_comments, value);
        }
        string _savingError;
        public string SavingError
        {
            get => _savingError;
            set => this.RaiseAndSetIfChanged(ref _savingError, value);
        }
        public ReactiveCommand<object, ReOpenComplaintResponse> Reply
        {
            get;
            protected set;
        }
        public ReplayViewModel(string complaintID, IScreen screen = null)
        {
            replyRequest = new ReOpenComplaintRequest();
            // Set on the backing field, so this first value raises no change notification.
            _savingError = " ";
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // Both lists are created here so the upload handlers can call Add without null checks.
            replyRequest.fileList = new List<MediaFile>();
            replyRequest.AndroidFileList = new List<FileData>();
            var canReply = this.WhenAnyValue(
                x => x.ReplySubject, x => x.ReplyComments,
                (subject, comment) =>
                !string.IsNullOrWhiteSpace(subject)
                && !string.IsNullOrWhiteSpace(comment)
                );
            replyRequest.ComplaintId = complaintID;
            // Fixed status string sent with every reply; nothing else in this class changes it.
            replyRequest.Laststatus = "7";
            // ReplySubject is copied into Comments and ReplyComments into Reasons. WhenAnyValue
            // also emits the current value on subscribe, so both start as null.
            this.WhenAnyValue(x => x.ReplySubject).Subscribe((n) =>
            { replyRequest.Comments = n; });
            this.WhenAnyValue(x => x.ReplyComments).Subscribe((n) =>
            { replyRequest.Reasons = n; });
            Reply = ReactiveCommand.CreateFromTask(async (object _) =>
                       await App.complaintsManager.ReOpenComplaint(replyRequest), canReply);

            this.WhenAnyObservable(x => x.Reply)
                .Subscribe((response) =>
            {
                // Runs after each successful reply and resets the navigation stack, so this page
                // cannot be reached again with back.
                this.HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(null,false)).Subscribe();
            });
            UploadIos = ReactiveCommand.CreateFromTask(async (object _) => await CrossMedia.Current.PickPhotoAsync());
            UploadAndroid = ReactiveCommand.CreateFromTask(async (object _) => await CrossFilePicker.Current.PickFile());
            // Exceptions are turned into null and nulls are filtered out, so only real picks reach
            // the handler.
            this.WhenAnyObservable(x =>x.UploadIos)
        .Catch<MediaFile, Exception>(ex => Observable.Return<MediaFile>(null))
        .Where(filedata => filedata != null)
                .Subscribe((filedata) =>
                 {
                     SavingError = "";
                     long size;
                     // Only the length is read, and the stream is disposed at once; the MediaFile
                     // itself is what gets stored.
                     using (var stream = filedata.GetStream()) size = stream.Length;
                     // 1,048,576 bytes gives exactly 1.0 and is accepted, while 1,048,577 gives
                     // just over 1.0 and is rejected with the message, so the file is not added.
                     if (size / (1024f * 1024f) > 1f)
                     {
                         SavingError = "File size cannot be greater than 1 MB.";
                         return;

                     }
                     replyRequest.fileList.Add(filedata);
                 });
            this.WhenAnyObservable(x => x.UploadAndroid)
        .Catch<FileData, Exception>(ex => Observable.Return<FileData>(null))
        .Where(filedata => filedata != null)
                .Subscribe((filedata) =>
                {
                    SavingError = "";
                    // Lower-casing makes the check case-insensitive: "SCAN.PDF" gives ".pdf" and
                    // is accepted, while ".jpeg" is not in the list and is rejected.
                    string extension = Path.GetExtension(filedata.FilePath).ToLower();
                    if ((extension == ".jpg") || (extension == ".png") || (extension == ".tif") || (extension == ".pdf") || (extension == ".txt"))
                    {
                        long size;
                        using (var stream = filedata.GetStream()) size = stream.Length;
                        // Same 1 MB limit as the photo path, applied only after the extension
                        // check passes.
                        if (size / (1024f * 1024f) > 1f)
                        {
                            SavingError = "File size cannot be greater than 1 MB.";
                            return;

                        }
                        replyRequest.AndroidFileList.Add(filedata);
                    }
                    else
                    {
                        SavingError = "File format is not supported.";
                    }
                });
        }

    }
}
