/*
 * Backs the screen for filing a complaint or suggestion. Bound properties are copied by
 * WhenAnyValue subscriptions into one shared CreateComplaintRequest, which the Submit command
 * sends through App.complaintsManager. Categories come from a local Akavache cache that is
 * refreshed from the server once the cached copy is more than ten seconds old. Choosing a policy
 * number derives a single subcategory from the user's policy list. Two pick commands add photos
 * through CrossMedia or files through CrossFilePicker to the request after a 1 MB size check, and
 * the CrossFilePicker path also checks the extension. Submit stays disabled until the fields the
 * current mode requires are filled, and a response with a nonzero complaintId navigates to the
 * confirmation screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using eServiceXamarinFrontEnd.Model;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Net.Http.Headers;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Akavache;
using ModernHttpClient;
using eServiceXamarinFrontEnd.Resx;
using Syncfusion.SfAutoComplete.XForms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class NewComplaintRequestViewModel : ReactiveObject, IRoutableViewModel
    {
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// The title text switches on IsPolicyHolder, which the constructor sets from the first
        /// policy entry, so a user whose first entry has no client id sees the suggestions text.
        /// </summary>
        public string UrlPathSegment {
            get {
                if (IsPolicyHolder) { 
                     return AppResources.NewComplaintRequestText;
                }
                return AppResources.Suggestions;
            }
        }


        /// <summary>
        /// Shared request object: each property subscription in the constructor writes its part
        /// here, and Submit sends this same instance, so values stay in it across edits.
        /// </summary>
        CreateComplaintRequest complaintRequest;

        public ReactiveCommand<object, MediaFile> UploadIos { get; protected set; }

        MediaFile currentFileData;

        public ReactiveCommand<object, FileData> UploadAndroid { get; protected set; }

        public ReactiveCommand<object, ComplaintModel> Submit { get; protected set; }
        List<UserPolicyDetail> userpolicydetails;
        /// <summary>
        /// GetAndFetchLatest first yields any cached CATEGORIES value. When the cached copy is more
        /// than ten seconds old or missing, it then fetches from the server, stores the result and
        /// yields that too, so a subscriber can be called twice.
        /// </summary>
        IObservable<List<ComplaintCategory>> GetComplaintCategories()
        {
            var cache = BlobCache.LocalMachine;

            return cache.GetAndFetchLatest("CATEGORIES", async () => await App.complaintsManager.GetComplaintCategoryList(), offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 10));

        }

        /// <summary>
        /// Uses the same caching scheme with one key per category id, for example id 7 uses the key
        /// SUBCATEGORIES7, so each category's list is cached separately.
        /// </summary>
        IObservable<List<ComplaintCategory>> GetComplaintSubCategories(int id)
        {
            var cache = BlobCache.LocalMachine;

            return cache.GetAndFetchLatest("SUBCATEGORIES"+id, async () => await App.complaintsManager.GetComplaintSubCategoryList(id), offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 10));
        

        }

        List<ComplaintCategory> _complaintCategories = new List<ComplaintCategory>();
        public List<ComplaintCategory> ComplaintCategories
        {
            get { return _complaintCategories; }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaintCategories, value);
            }
        }

        List<string> _complaintCategoriesnames = new List<string>();
        public List<string> ComplaintCategoriesNames
        {
            get { return _complaintCategoriesnames; }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaintCategoriesnames, value);
            }
        }

        List<string> _policies = new List<string>();
        public List<string> Policies
        {
            get { return _policies; }
            set
            {
                this.RaiseAndSetIfChanged(ref _policies, value);
            }
        }


        List<ComplaintCategory> _complaintSubCategories = new List<ComplaintCategory>();
        public List<ComplaintCategory> ComplaintSubCategories
        {
            get { return _complaintSubCategories; }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaintSubCategories, value);
            }
        }

        ComplaintCategory _selectedCategory;
        public ComplaintCategory SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedCategory, value);
            }
        }

        ComplaintCategory _selectedSubCategory;
        public ComplaintCategory SelectedSubCategory
        {
            get { return _selectedSubCategory; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedSubCategory, value);
              
            }
        }
        string _policyno;
        public string PolicyNo
        {
            get { return _policyno; }
            set
            {
                this.RaiseAndSetIfChanged(ref _policyno, value);
              
            }
        }

        /// <summary>
        /// True only while the selected category is named exactly Other. In that state the Submit
        /// rule no longer requires a subcategory.
        /// </summary>
        bool _isOther = false;
        public bool IsOther
        {
            get { return _isOther; }
            set
            {
                this.RaiseAndSetIfChanged(ref _isOther, value);
              
            }
        }

        bool _isPolicyHolder = true;
        public bool IsPolicyHolder
        {
            get { return _isPolicyHolder; }
            set
            {
                this.RaiseAndSetIfChanged(ref _isPolicyHolder, value);

            }
        }

        string _selectedCategoryName;
        public string SelectedCategoryName
        {
            get { return _selectedCategoryName; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedCategoryName, value);
            }
        }

        string _selectedSubCategoryName;
        public string SelectedSubCategoryName
        {
            get { return _selectedSubCategoryName; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedSubCategoryName, value);
            }
        }

        string _complaintDetails;
        public string ComplaintDetails
        {
            get { return _complaintDetails; }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaintDetails, value);
              
            }
        }

        string _complaintRegarding;
        public string ComplaintRegarding
        {
            get { return _complaintRegarding; }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaintRegarding, value);
               
            }
        }

        string _savingError = " ";
        public string SavingError
        {
            get { return _savingError; }
            set
            {
                this.RaiseAndSetIfChanged(ref _savingError, value);

            }
        }

        string _filename;
        public string FileName
        {
            get { return _filename; }
            set
            {
                this.RaiseAndSetIfChanged(ref _filename, value);

            }
        }



        /// <summary>
        /// Mirrors Submit.IsExecuting, so it is true for the duration of each CreateComplaint call.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading
        {
            get { return _isLoading.Value; }
        }

        /// <summary>
        /// userdetails must hold at least one entry, because element 0 decides IsPolicyHolder. When
        /// no screen is passed, the IScreen registered with Splat's Locator is used.
        /// </summary>
        public NewComplaintRequestViewModel(List<UserPolicyDetail> userdetails , IScreen screen = null)
        {
			
			HostScreen = screen ?? Locator.Current.GetService<IScreen>();
           
			complaintRequest = new CreateComplaintRequest();
            userpolicydetails = userdetails;

            if(userpolicydetails[0].clientid == null) {
                IsPolicyHolder = false;
            }
            else {
                IsPolicyHolder = true;
            }
			// Both attachment lists are created here so the pick subscriptions can append to them
			// directly.
			complaintRequest.fileList = new List<MediaFile>();
            complaintRequest.AndroidFileList = new List<FileData>();
            // Submit rules: when the category is not Other, a policy holder needs category,
            // policy, details and subcategory, while a non-holder needs only category and details.
            // When it is Other, category, policy and details are enough. For example, a holder who
            // has filled in category, policy and details but has no subcategory stays disabled.
            var canSubmit = this.WhenAnyValue(x => x.SelectedCategoryName, x => x.SelectedSubCategoryName, x => x.IsOther, x => x.ComplaintDetails,x=>x.PolicyNo,x=>x.IsPolicyHolder,
                (category, sub, isother, details, policyno,ispolicyholder) =>
            {
                if (IsOther == false)
                {
                    if (ispolicyholder)
                    {
                        return !string.IsNullOrWhiteSpace(category) && !string.IsNullOrWhiteSpace(policyno) && !string.IsNullOrWhiteSpace(details) && !string.IsNullOrWhiteSpace(sub);
                    }
                    else {
                        return !string.IsNullOrWhiteSpace(category) && !string.IsNullOrWhiteSpace(details);

                    }
                       
                }
                else {
                    return !string.IsNullOrWhiteSpace(category) && !string.IsNullOrWhiteSpace(policyno) && !string.IsNullOrWhiteSpace(details);
                }
  
            });



            // Results are moved to the main thread before they replace the bound lists. The names
            // list is rebuilt from categoryName in the same order as the categories.
            GetComplaintCategories().ObserveOn(RxApp.MainThreadScheduler).Subscribe(items =>
            {
                ComplaintCategories = items;
                ComplaintCategoriesNames = new List<string>();
                items.ToObservable().Subscribe(x => {
                    ComplaintCategoriesNames.Add(x.categoryName);
                });

            });

            // Holds one picker entry per policy, in input order. Entries without a client id
            // appear as the literal Invalid, so the list still has one item per entry.
            Policies = new List<string>();

            userpolicydetails.ToObservable().Subscribe(policy => {
                if (policy.clientid != null)
                {
                    Policies.Add(policy.contractno);
                }
                else {
                    Policies.Add("Invalid");
                }
                
            });

            // A category change sets IsOther by exact name match, copies the name for the Submit
            // rule and stores the category id in the request.
            this.WhenAnyValue(x => x.SelectedCategory).Subscribe(n => {
                if (n != null)
                {
                    if (n.categoryName == "Other")
                    {
                        IsOther = true;
                    }
                    else {
                        IsOther = false;
                    }
                    SelectedCategoryName = n.categoryName;

                    // If a policy was chosen before the category, the subcategory is rebuilt here;
                    // the "Invalid" placeholder matches no policy and builds none.
                    if (string.IsNullOrEmpty(PolicyNo) == false && userpolicydetails.Exists(x => x.contractno == PolicyNo))
                    {
                        var policy = userpolicydetails.Find(x => x.contractno == PolicyNo);

                             var sub = new ComplaintCategory();
                             sub.complaintCategoryId = policy.complaintCategoryId;
                             sub.categoryName = policy.policyname;
                             List<ComplaintCategory> items = new List<ComplaintCategory>();
                            items.Add(sub);
                            ComplaintSubCategories = items;
                            SelectedSubCategory = sub;
                           SelectedSubCategoryName = sub.categoryName;
                    }

					complaintRequest.ComplaintCategoryId = n.complaintCategoryId.ToString();
					if(n.categoryName == "Suggestions" || n.categoryName == "اقتراحات") {
						complaintRequest.Categoryname = "Suggestions";
					}
					else {
                       complaintRequest.Categoryname = n.categoryName;
					}

                    complaintRequest.Categoryname = n.categoryName;
                }
            });

            // Picking a subcategory copies its id into the request and its name into
            // SelectedSubCategoryName, which feeds the Submit rule.
            this.WhenAnyValue(x => x.SelectedSubCategory).Subscribe(n => {
                if (n != null)
                {
                    complaintRequest.ComplaintSubCategoryId = n.complaintCategoryId.ToString();
                    SelectedSubCategoryName = n.categoryName;
                }
               

            });

            // Returns the picked MediaFile. A null result is dropped by the subscription further
            // down.
            this.UploadIos = ReactiveCommand.CreateFromTask<object, MediaFile>(async (_) =>
            {
                return await CrossMedia.Current.PickPhotoAsync();
            });

            this.UploadAndroid = ReactiveCommand.CreateFromTask<object, FileData>(async (_) =>
            {
                return await CrossFilePicker.Current.PickFile();
            });


            // Enabled only while canSubmit is true. The server's response flows to the Submit
            // subscription further down.
            this.Submit = ReactiveCommand.CreateFromTask<object, ComplaintModel>(async (_) =>
            {
				// Both suggestion category literals are sent to the server as the single value
				// Suggestions.
				if (complaintRequest.Categoryname == "Suggestions" || complaintRequest.Categoryname == "اقتراحات")
				{
					complaintRequest.Categoryname = "Suggestions";
				}

                return await App.complaintsManager.CreateComplaint(complaintRequest);

            },canSubmit);


            this._isLoading = Submit.IsExecuting.ToProperty(this, x => x.IsLoading);


            // Errors are replaced by a null that the Where then drops, so a failed pick leaves the
            // request unchanged.
            this.WhenAnyObservable(x => x.UploadIos)
                     .Catch<MediaFile,Exception>(ex => {

                         return Observable.Return<MediaFile>(null);


                     }).Where(filedata => filedata != null)
                     .Subscribe(filedata =>
                     {
                         // Clearing the message first lets a successful pick hide an earlier
                         // error.
                         SavingError = "";
                         
                         long size;
                         using (var stream = filedata.GetStream()) size = stream.Length;
                         // The limit is 1 MiB: 1,048,576 bytes gives exactly 1.0 and passes, while
                         // 1,048,577 bytes gives just over 1 and is rejected without being added.
                         if((size / 1024f) / 1024f > 1) {
                             SavingError = "File size cannot be greater than 1 MB.";
						    return;
                         }
				
						 complaintRequest.fileList.Add(filedata);
						 currentFileData = filedata;
                         


                     });


            this.WhenAnyObservable(x => x.UploadAndroid)
                     .Catch<FileData, Exception>(ex => {

                         return Observable.Return<FileData>(null);


                     }).Where(filedata => filedata != null)
                     .Subscribe(filedata =>
                     {
                         SavingError = "";

                         // The extension is lowercased, so .JPG passes. A .jpeg file, or a path
                         // with no extension, gets the unsupported-format message.
                         var ext = Path.GetExtension(filedata.FilePath).ToLower();

                         if (ext == ".jpg" || ext == ".png" || ext == ".tif" || ext == ".pdf" || ext == ".txt")
                         {

                             long size;
                             using (var stream = filedata.GetStream()) size = stream.Length;
                             if ((size / 1024f) / 1024f > 1)
                             {
                                 SavingError = "File size cannot be greater than 1 MB.";
                                 return;
                             }


                             complaintRequest.AndroidFileList.Add(filedata);

                         }
                         else
                         {
                             SavingError = "File format is not supported.";
                         }



                     });

            // A complaintId of zero is treated as a failed save. Any other value navigates with
            // NavigateAndReset, which clears the back stack, and passes the complaint number and
            // IsPolicyHolder to the confirmation view model.
            this.WhenAnyObservable(x => x.Submit).Subscribe(response =>
            {
                SavingError = "";
                if (response.complaintId != 0)
                {
                    HostScreen.Router.NavigateAndReset.Execute(new ComplaintRegisteredViewModel(IsPolicyHolder,response.complaintNo)).Subscribe();
                }
                else {
                    SavingError = "Error Saving complaint!";
                }
                


            });




            // Null or empty values are filtered out and change nothing in the request. Other
            // values are handled on the main thread.
            this.WhenAnyValue(x => x.PolicyNo).ObserveOn(RxApp.MainThreadScheduler).Where(x => !string.IsNullOrEmpty(x)).Subscribe(pn => {
                complaintRequest.PolicyNo = pn;

                // Find uses the first entry whose contractno matches. The "Invalid" placeholder
                // matches none, and then no subcategory is derived.
                var policy = userpolicydetails.Find(x => x.contractno == pn);
                if (policy == null) return;

                // The derived subcategory takes the policy's complaintCategoryId and policyname,
                // becomes the only choice and is selected. Selecting it also sets the request's
                // subcategory id through the SelectedSubCategory subscription.
                var sub = new ComplaintCategory();
                sub.complaintCategoryId = policy.complaintCategoryId;
                sub.categoryName = policy.policyname;
                List<ComplaintCategory> items = new List<ComplaintCategory>();
                items.Add(sub);
                ComplaintSubCategories = items;
                SelectedSubCategory = sub;
                SelectedSubCategoryName = sub.categoryName;
            });

            // Details and regarding text are copied into the request on every change, including
            // the initial null value that WhenAnyValue emits.
            this.WhenAnyValue(x => x.ComplaintDetails).Subscribe(cd => {
                complaintRequest.ComplaintDetails = cd;
			});
			this.WhenAnyValue(x => x.ComplaintRegarding).Subscribe(cr => {
                complaintRequest.complaintRegarding = cr;
            });
        }

    }
}
