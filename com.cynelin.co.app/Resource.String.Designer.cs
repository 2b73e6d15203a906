#pragma warning disable 1591

namespace com.cynelin.co.app {
	
	
	public partial class Resource {
		
		public partial class String {
			
			// aapt resource value: 0x7f120001
			public const int AcceptedInvitesCount = 2131820545;
			
			// aapt resource value: 0x7f120000
			public const int AIDetecting = 2131820544;
			
			// aapt resource value: 0x7f120002
			public const int AnalyzeFile = 2131820546;
			
			// aapt resource value: 0x7f120003
			public const int AnalyzeImage = 2131820547;
			
			// aapt resource value: 0x7f120004
			public const int AnalyzeTextOrUrl = 2131820548;
			
			// aapt resource value: 0x7f120006
			public const int BuyCredits = 2131820550;
			
			// aapt resource value: 0x7f120007
			public const int ChecksLeft = 2131820551;
			
			// aapt resource value: 0x7f120008
			public const int ChecksOfChecksFormat = 2131820552;
			
			// aapt resource value: 0x7f120009
			public const int ConfirmNo = 2131820553;
			
			// aapt resource value: 0x7f12000a
			public const int ConfirmYes = 2131820554;
			
			// aapt resource value: 0x7f12000b
			public const int ConnectionErrorMessage = 2131820555;
			
			// aapt resource value: 0x7f12000c
			public const int Dean = 2131820556;
			
			// aapt resource value: 0x7f12000d
			public const int Delete = 2131820557;
			
			// aapt resource value: 0x7f12000e
			public const int DeleteFileConfirmation = 2131820558;
			
			// aapt resource value: 0x7f12000f
			public const int DeletingFile = 2131820559;
			
			// aapt resource value: 0x7f120010
			public const int Details_AIContentCaption = 2131820560;
			
			// aapt resource value: 0x7f120011
			public const int Details_CreditsUsed = 2131820561;
			
			// aapt resource value: 0x7f120012
			public const int Details_NoTextFound = 2131820562;
			
			// aapt resource value: 0x7f120013
			public const int Details_PlagiarismFree = 2131820563;
			
			// aapt resource value: 0x7f120014
			public const int Details_PlagiarizedContentCaption = 2131820564;
			
			// aapt resource value: 0x7f120015
			public const int Details_ScannedPageFormat = 2131820565;
			
			// aapt resource value: 0x7f120016
			public const int Details_ScannedPagesFormat = 2131820566;
			
			// aapt resource value: 0x7f120017
			public const int Details_UniqueContentCaption = 2131820567;
			
			// aapt resource value: 0x7f120018
			public const int Doctor = 2131820568;
			
			// aapt resource value: 0x7f120019
			public const int Done = 2131820569;
			
			// aapt resource value: 0x7f12001a
			public const int DontWantToTell = 2131820570;
			
			// aapt resource value: 0x7f12001b
			public const int DownloadConvertedFile = 2131820571;
			
			// aapt resource value: 0x7f12001c
			public const int DownloadOriginalFile = 2131820572;
			
			// aapt resource value: 0x7f12001d
			public const int Download_Results_PDF = 2131820573;
			
			// aapt resource value: 0x7f12001e
			public const int EmailNotConfirmedMessage = 2131820574;
			
			// aapt resource value: 0x7f12001f
			public const int Error = 2131820575;
			
			// aapt resource value: 0x7f120020
			public const int FAQ_Content = 2131820576;
			
			// aapt resource value: 0x7f120021
			public const int Feedback_Email = 2131820577;
			
			// aapt resource value: 0x7f120022
			public const int Feedback_Name = 2131820578;
			
			// aapt resource value: 0x7f120023
			public const int Feedback_Send = 2131820579;
			
			// aapt resource value: 0x7f120024
			public const int Feedback_Sent = 2131820580;
			
			// aapt resource value: 0x7f120025
			public const int Feedback_Subject = 2131820581;
			
			// aapt resource value: 0x7f120026
			public const int Feedback_Text = 2131820582;
			
			// aapt resource value: 0x7f120027
			public const int FieldName_ConfirmPassword = 2131820583;
			
			// aapt resource value: 0x7f120028
			public const int FieldName_Email = 2131820584;
			
			// aapt resource value: 0x7f120029
			public const int FieldName_Name = 2131820585;
			
			// aapt resource value: 0x7f12002a
			public const int FieldName_Password = 2131820586;
			
			// aapt resource value: 0x7f12002b
			public const int FileUploadError_Message = 2131820587;
			
			// aapt resource value: 0x7f12002c
			public const int ForceUpdateVersion_Cancel = 2131820588;
			
			// aapt resource value: 0x7f12002d
			public const int ForceUpdateVersion_Message = 2131820589;
			
			// aapt resource value: 0x7f12002e
			public const int ForceUpdateVersion_Update = 2131820590;
			
			// aapt resource value: 0x7f12002f
			public const int GenericErrorMessage = 2131820591;
			
			// aapt resource value: 0x7f120030
			public const int GetMore = 2131820592;
			
			// aapt resource value: 0x7f120031
			public const int HistoryUploadToStart = 2131820593;
			
			// aapt resource value: 0x7f120032
			public const int HistoryUploadToStartTitle = 2131820594;
			
			// aapt resource value: 0x7f120033
			public const int History_All = 2131820595;
			
			// aapt resource value: 0x7f120034
			public const int History_Completed = 2131820596;
			
			// aapt resource value: 0x7f120035
			public const int History_PlagiarisedTextByURL = 2131820597;
			
			// aapt resource value: 0x7f120036
			public const int History_URL = 2131820598;
			
			// aapt resource value: 0x7f120037
			public const int History_WholePlagiarisedText = 2131820599;
			
			// aapt resource value: 0x7f120038
			public const int ImageScanned = 2131820600;
			
			// aapt resource value: 0x7f120039
			public const int ImageScanning = 2131820601;
			
			// aapt resource value: 0x7f12003a
			public const int InviteFriend = 2131820602;
			
			// aapt resource value: 0x7f12003b
			public const int InviteFriendMessage = 2131820603;
			
			// aapt resource value: 0x7f12003c
			public const int LoadingMessage = 2131820604;
			
			// aapt resource value: 0x7f12003d
			public const int Login_ConnectViaFacebook = 2131820605;
			
			// aapt resource value: 0x7f12003e
			public const int Login_ConnectViaGoogle = 2131820606;
			
			// aapt resource value: 0x7f12003f
			public const int Login_ConnectViaLinkedIn = 2131820607;
			
			// aapt resource value: 0x7f120040
			public const int Login_EmailHint = 2131820608;
			
			// aapt resource value: 0x7f120041
			public const int Login_ForgotPassword = 2131820609;
			
			// aapt resource value: 0x7f120042
			public const int Login_LoginButton = 2131820610;
			
			// aapt resource value: 0x7f120043
			public const int Login_NewToUs = 2131820611;
			
			// aapt resource value: 0x7f120044
			public const int Login_Or = 2131820612;
			
			// aapt resource value: 0x7f120045
			public const int Login_PasswordHint = 2131820613;
			
			// aapt resource value: 0x7f120046
			public const int Login_Register = 2131820614;
			
			// aapt resource value: 0x7f120047
			public const int Login_SkipAndGo = 2131820615;
			
			// aapt resource value: 0x7f120048
			public const int Login_SkipCancel = 2131820616;
			
			// aapt resource value: 0x7f120049
			public const int Login_SkipProceed = 2131820617;
			
			// aapt resource value: 0x7f12004a
			public const int Login_SkipWarning = 2131820618;
			
			// aapt resource value: 0x7f12004b
			public const int Master = 2131820619;
			
			// aapt resource value: 0x7f12004c
			public const int NA = 2131820620;
			
			// aapt resource value: 0x7f12004d
			public const int New = 2131820621;
			
			// aapt resource value: 0x7f12004e
			public const int NoChecksLeft = 2131820622;
			
			// aapt resource value: 0x7f12004f
			public const int NotEnoughCreditsToProcessWholeFile_Cancel = 2131820623;
			
			// aapt resource value: 0x7f120050
			public const int NotEnoughCreditsToProcessWholeFile_Confirm = 2131820624;
			
			// aapt resource value: 0x7f120051
			public const int NotEnoughCreditsToProcessWholeFile_Warning = 2131820625;
			
			// aapt resource value: 0x7f120052
			public const int NotificationContentFormat = 2131820626;
			
			// aapt resource value: 0x7f120053
			public const int NotificationTitleFormat = 2131820627;
			
			// aapt resource value: 0x7f120054
			public const int OnBoarding_AccurateHandy = 2131820628;
			
			// aapt resource value: 0x7f120055
			public const int OnBoarding_And = 2131820629;
			
			// aapt resource value: 0x7f120056
			public const int OnBoarding_CheckEssey = 2131820630;
			
			// aapt resource value: 0x7f120057
			public const int OnBoarding_DontThink = 2131820631;
			
			// aapt resource value: 0x7f120058
			public const int OnBoarding_FocusOn = 2131820632;
			
			// aapt resource value: 0x7f120059
			public const int OnBoarding_WelcomeToCynelin = 2131820633;
			
			// aapt resource value: 0x7f12005a
			public const int OnBoarding_WithMultipleLang = 2131820634;
			
			// aapt resource value: 0x7f12005b
			public const int Other = 2131820635;
			
			// aapt resource value: 0x7f12005c
			public const int OverdueRetrySuccess = 2131820636;
			
			// aapt resource value: 0x7f12005d
			public const int PasswordRecoveryMailSent = 2131820637;
			
			// aapt resource value: 0x7f12005e
			public const int PasswordRecovery_CaptionText = 2131820638;
			
			// aapt resource value: 0x7f12005f
			public const int PasswordRecovery_Submit = 2131820639;
			
			// aapt resource value: 0x7f120060
			public const int Password_Medium = 2131820640;
			
			// aapt resource value: 0x7f120061
			public const int Password_Strong = 2131820641;
			
			// aapt resource value: 0x7f120062
			public const int Password_Weak = 2131820642;
			
			// aapt resource value: 0x7f120063
			public const int PaymentOverdue = 2131820643;
			
			// aapt resource value: 0x7f120064
			public const int PleaseLeaveFeedbackAfterRating = 2131820644;
			
			// aapt resource value: 0x7f120065
			public const int PleaseRateCynelin = 2131820645;
			
			// aapt resource value: 0x7f120066
			public const int PleaseRateCynelinAfterRating = 2131820646;
			
			// aapt resource value: 0x7f120067
			public const int Principal = 2131820647;
			
			// aapt resource value: 0x7f120068
			public const int Professor = 2131820648;
			
			// aapt resource value: 0x7f120069
			public const int ProfileUpdated = 2131820649;
			
			// aapt resource value: 0x7f12006a
			public const int Profile_AreYouSureDiscard = 2131820650;
			
			// aapt resource value: 0x7f12006b
			public const int Profile_Cancel = 2131820651;
			
			// aapt resource value: 0x7f12006c
			public const int Profile_DeleteAccount = 2131820652;
			
			// aapt resource value: 0x7f12006d
			public const int Profile_Discard = 2131820653;
			
			// aapt resource value: 0x7f12006e
			public const int Profile_EIN = 2131820654;
			
			// aapt resource value: 0x7f12006f
			public const int Profile_Email = 2131820655;
			
			// aapt resource value: 0x7f120070
			public const int Profile_Name = 2131820656;
			
			// aapt resource value: 0x7f120071
			public const int Profile_NewPassword = 2131820657;
			
			// aapt resource value: 0x7f120072
			public const int Profile_Password = 2131820658;
			
			// aapt resource value: 0x7f120073
			public const int Profile_Save = 2131820659;
			
			// aapt resource value: 0x7f120074
			public const int Profile_Saving = 2131820660;
			
			// aapt resource value: 0x7f120075
			public const int Profile_Title = 2131820661;
			
			// aapt resource value: 0x7f120076
			public const int Profile_USN = 2131820662;
			
			// aapt resource value: 0x7f120077
			public const int Pupil = 2131820663;
			
			// aapt resource value: 0x7f120078
			public const int PurchaseFormat = 2131820664;
			
			// aapt resource value: 0x7f120079
			public const int PushPurchaseMoreAuthorisedMessage = 2131820665;
			
			// aapt resource value: 0x7f12007a
			public const int PushPurchaseMoreTitle = 2131820666;
			
			// aapt resource value: 0x7f12007b
			public const int RateLater = 2131820667;
			
			// aapt resource value: 0x7f12007c
			public const int RateNever = 2131820668;
			
			// aapt resource value: 0x7f12007d
			public const int RedeemPromoCode = 2131820669;
			
			// aapt resource value: 0x7f12007e
			public const int RefreshingFilesMessage = 2131820670;
			
			// aapt resource value: 0x7f12007f
			public const int Register = 2131820671;
			
			// aapt resource value: 0x7f120080
			public const int RegisterNow = 2131820672;
			
			// aapt resource value: 0x7f120081
			public const int Register_AlreadyMember = 2131820673;
			
			// aapt resource value: 0x7f120082
			public const int Register_EmailHint = 2131820674;
			
			// aapt resource value: 0x7f120083
			public const int Register_Login = 2131820675;
			
			// aapt resource value: 0x7f120084
			public const int Register_NameHint = 2131820676;
			
			// aapt resource value: 0x7f120085
			public const int Register_PasswordHint = 2131820677;
			
			// aapt resource value: 0x7f120086
			public const int Register_RegisterButton = 2131820678;
			
			// aapt resource value: 0x7f120087
			public const int RemoveUserConfirmationMessage = 2131820679;
			
			// aapt resource value: 0x7f120088
			public const int RequestPermission_Camera = 2131820680;
			
			// aapt resource value: 0x7f120089
			public const int RequestPermission_File_Storage = 2131820681;
			
			// aapt resource value: 0x7f12008a
			public const int RequestPermission_Media = 2131820682;
			
			// aapt resource value: 0x7f12008b
			public const int Retrieving = 2131820683;
			
			// aapt resource value: 0x7f120092
			public const int SavingPurchases = 2131820690;
			
			// aapt resource value: 0x7f120093
			public const int SelectValue = 2131820691;
			
			// aapt resource value: 0x7f120094
			public const int Select_Photo = 2131820692;
			
			// aapt resource value: 0x7f120095
			public const int Sending = 2131820693;
			
			// aapt resource value: 0x7f12008c
			public const int SEO = 2131820684;
			
			// aapt resource value: 0x7f120096
			public const int SettingsUpdated = 2131820694;
			
			// aapt resource value: 0x7f120097
			public const int SettingsWereNotUpdated = 2131820695;
			
			// aapt resource value: 0x7f120098
			public const int Settings_AllowPushes = 2131820696;
			
			// aapt resource value: 0x7f120099
			public const int Settings_IngoreTextInQuotes = 2131820697;
			
			// aapt resource value: 0x7f12009a
			public const int Settings_SendMeNews = 2131820698;
			
			// aapt resource value: 0x7f12009b
			public const int Settings_SendReportToEmail = 2131820699;
			
			// aapt resource value: 0x7f12009c
			public const int Settings_ShowCollegeInfoInReport = 2131820700;
			
			// aapt resource value: 0x7f12009d
			public const int Settings_UILanguage = 2131820701;
			
			// aapt resource value: 0x7f12009e
			public const int ShareResult = 2131820702;
			
			// aapt resource value: 0x7f12009f
			public const int Student = 2131820703;
			
			// aapt resource value: 0x7f1200a2
			public const int SubscriptionStatus_AndGetMoreCredits = 2131820706;
			
			// aapt resource value: 0x7f1200a3
			public const int SubscriptionStatus_CreditsLeftTitleFormat = 2131820707;
			
			// aapt resource value: 0x7f1200a4
			public const int SubscriptionStatus_NotEnough = 2131820708;
			
			// aapt resource value: 0x7f1200a5
			public const int SubscriptionStatus_Restart = 2131820709;
			
			// aapt resource value: 0x7f1200a6
			public const int SubscriptionStatus_SubscriptionCreditDescription = 2131820710;
			
			// aapt resource value: 0x7f1200a7
			public const int SubscriptionStatus_SubscriptionRestartInfo = 2131820711;
			
			// aapt resource value: 0x7f1200a8
			public const int Subscription_CheckDemoAccount = 2131820712;
			
			// aapt resource value: 0x7f1200a9
			public const int Subscription_CheckUpTo_PerDay = 2131820713;
			
			// aapt resource value: 0x7f1200aa
			public const int Subscription_GoPremium = 2131820714;
			
			// aapt resource value: 0x7f1200ab
			public const int Subscription_RenewalInfo = 2131820715;
			
			// aapt resource value: 0x7f1200ac
			public const int Subscription_RenewalInfo_NoTrial = 2131820716;
			
			// aapt resource value: 0x7f1200ad
			public const int Subscription_Smoothly = 2131820717;
			
			// aapt resource value: 0x7f1200ae
			public const int Subscription_Standard_SubCaption = 2131820718;
			
			// aapt resource value: 0x7f1200af
			public const int Subscription_Start_With_Days_Action = 2131820719;
			
			// aapt resource value: 0x7f1200b0
			public const int Subscription_Start_With_Days_Trial_AboveCaption = 2131820720;
			
			// aapt resource value: 0x7f1200b1
			public const int Subscription_YourPremium = 2131820721;
			
			// aapt resource value: 0x7f1200a0
			public const int SubsManyFormats = 2131820704;
			
			// aapt resource value: 0x7f1200a1
			public const int SubsMultiLang = 2131820705;
			
			// aapt resource value: 0x7f1200b2
			public const int SurveyCaption = 2131820722;
			
			// aapt resource value: 0x7f1200b3
			public const int SurveyCreditsEarnedFormat = 2131820723;
			
			// aapt resource value: 0x7f12008d
			public const int SURVEY_HOWLIKELYYOUPURCHASE = 2131820685;
			
			// aapt resource value: 0x7f12008e
			public const int SURVEY_HOWSATISFIED = 2131820686;
			
			// aapt resource value: 0x7f1200b4
			public const int Survey_Satisfied_1 = 2131820724;
			
			// aapt resource value: 0x7f1200b5
			public const int Survey_Satisfied_2 = 2131820725;
			
			// aapt resource value: 0x7f1200b6
			public const int Survey_Satisfied_3 = 2131820726;
			
			// aapt resource value: 0x7f1200b7
			public const int Survey_Satisfied_4 = 2131820727;
			
			// aapt resource value: 0x7f1200b8
			public const int Survey_Satisfied_5 = 2131820728;
			
			// aapt resource value: 0x7f12008f
			public const int SURVEY_SELECTYOURJOBTITLE = 2131820687;
			
			// aapt resource value: 0x7f120090
			public const int SURVEY_SUB_CAPTION = 2131820688;
			
			// aapt resource value: 0x7f120091
			public const int SURVEY_WHATWOULDYOUADD = 2131820689;
			
			// aapt resource value: 0x7f1200b9
			public const int Survey_WillPurchaseMore_1 = 2131820729;
			
			// aapt resource value: 0x7f1200ba
			public const int Survey_WillPurchaseMore_2 = 2131820730;
			
			// aapt resource value: 0x7f1200bb
			public const int Survey_WillPurchaseMore_3 = 2131820731;
			
			// aapt resource value: 0x7f1200bc
			public const int Survey_WillPurchaseMore_4 = 2131820732;
			
			// aapt resource value: 0x7f1200bd
			public const int Survey_WillPurchaseMore_5 = 2131820733;
			
			// aapt resource value: 0x7f1200be
			public const int TakePhoto = 2131820734;
			
			// aapt resource value: 0x7f1200bf
			public const int Teacher = 2131820735;
			
			// aapt resource value: 0x7f1200c0
			public const int TextScanning = 2131820736;
			
			// aapt resource value: 0x7f1200c1
			public const int UploadImage_CheckNoPlagiarismAvailableIfMoreThan5 = 2131820737;
			
			// aapt resource value: 0x7f1200c2
			public const int UploadImage_CheckWhetherScanPlagiarism = 2131820738;
			
			// aapt resource value: 0x7f1200c3
			public const int UploadImage_CreditsLimit = 2131820739;
			
			// aapt resource value: 0x7f1200c4
			public const int UploadImage_Disclaimer = 2131820740;
			
			// aapt resource value: 0x7f1200c5
			public const int UploadImage_FileContentLimitInfo = 2131820741;
			
			// aapt resource value: 0x7f1200c6
			public const int UploadImage_FileLanguage = 2131820742;
			
			// aapt resource value: 0x7f1200c7
			public const int UploadImage_FileName = 2131820743;
			
			// aapt resource value: 0x7f1200c8
			public const int UploadImage_NoCheckPlagiarismDisclaimer = 2131820744;
			
			// aapt resource value: 0x7f1200c9
			public const int UploadImage_NotLimitted = 2131820745;
			
			// aapt resource value: 0x7f1200ca
			public const int UploadImage_SaveAs = 2131820746;
			
			// aapt resource value: 0x7f1200cb
			public const int UploadImage_ScanPlagiarism = 2131820747;
			
			// aapt resource value: 0x7f1200cc
			public const int UploadImage_Submit = 2131820748;
			
			// aapt resource value: 0x7f1200cd
			public const int UploadImage_UploadImage = 2131820749;
			
			// aapt resource value: 0x7f1200e7
			public const int Uploading = 2131820775;
			
			// aapt resource value: 0x7f1200ce
			public const int UploadTextFile_AllPages = 2131820750;
			
			// aapt resource value: 0x7f1200cf
			public const int UploadTextFile_CreditsWillBeUsed = 2131820751;
			
			// aapt resource value: 0x7f1200d0
			public const int UploadTextFile_Disclaimer = 2131820752;
			
			// aapt resource value: 0x7f1200d1
			public const int UploadTextFile_FileContentLimitError = 2131820753;
			
			// aapt resource value: 0x7f1200d2
			public const int UploadTextFile_FileContentLimitInfoCaption = 2131820754;
			
			// aapt resource value: 0x7f1200d3
			public const int UploadTextFile_FileContentLimitSplitWarning = 2131820755;
			
			// aapt resource value: 0x7f1200d4
			public const int UploadTextFile_FileContentWarningLimitToOneFile = 2131820756;
			
			// aapt resource value: 0x7f1200d5
			public const int UploadTextFile_FileName = 2131820757;
			
			// aapt resource value: 0x7f1200d6
			public const int UploadTextFile_ScanPlagiarism = 2131820758;
			
			// aapt resource value: 0x7f1200d7
			public const int UploadTextFile_SelectAllPages = 2131820759;
			
			// aapt resource value: 0x7f1200d8
			public const int UploadTextFile_SelectPages = 2131820760;
			
			// aapt resource value: 0x7f1200d9
			public const int UploadTextFile_SelectPagesHint = 2131820761;
			
			// aapt resource value: 0x7f1200da
			public const int UploadTextFile_SelectSpecificPages = 2131820762;
			
			// aapt resource value: 0x7f1200db
			public const int UploadTextFile_SelectSpecificPages_NoPagesSelected = 2131820763;
			
			// aapt resource value: 0x7f1200dc
			public const int UploadTextFile_SelectSpecificPages_PageSelectedBiggerThanMaxFormat = 2131820764;
			
			// aapt resource value: 0x7f1200dd
			public const int UploadTextFile_UploadTextFile = 2131820765;
			
			// aapt resource value: 0x7f1200de
			public const int UploadTextOrURL_Disclaimer = 2131820766;
			
			// aapt resource value: 0x7f1200df
			public const int UploadTextOrURL_FileContentLimitInfoCaption = 2131820767;
			
			// aapt resource value: 0x7f1200e0
			public const int UploadTextOrURL_FileName = 2131820768;
			
			// aapt resource value: 0x7f1200e1
			public const int UploadTextOrURL_PlainTextHint = 2131820769;
			
			// aapt resource value: 0x7f1200e2
			public const int UploadTextOrURL_PlainTextSource = 2131820770;
			
			// aapt resource value: 0x7f1200e3
			public const int UploadTextOrURL_ScanPlagiarism = 2131820771;
			
			// aapt resource value: 0x7f1200e4
			public const int UploadTextOrURL_UploadTextFile = 2131820772;
			
			// aapt resource value: 0x7f1200e5
			public const int UploadTextOrURL_UrlHint = 2131820773;
			
			// aapt resource value: 0x7f1200e6
			public const int UploadTextOrURL_UrlSource = 2131820774;
			
			// aapt resource value: 0x7f1200e8
			public const int Validation_ConfirmPasswordNotMatch = 2131820776;
			
			// aapt resource value: 0x7f1200e9
			public const int Validation_DefaultFieldName = 2131820777;
			
			// aapt resource value: 0x7f1200ea
			public const int Validation_EmailDoesntExists = 2131820778;
			
			// aapt resource value: 0x7f1200eb
			public const int Validation_EmailIsNotCorrectFormat = 2131820779;
			
			// aapt resource value: 0x7f1200ec
			public const int Validation_EmailIsRequired = 2131820780;
			
			// aapt resource value: 0x7f1200ed
			public const int Validation_FieldIsRequiredFormat = 2131820781;
			
			// aapt resource value: 0x7f1200ee
			public const int Validation_FileSizeIsBigger = 2131820782;
			
			// aapt resource value: 0x7f1200ef
			public const int Validation_PasswordDoesntMeetRequirements = 2131820783;
			
			// aapt resource value: 0x7f1200f0
			public const int Validation_PasswordIsRequired = 2131820784;
			
			// aapt resource value: 0x7f1200f1
			public const int Validation_PleaseSelectLanguage = 2131820785;
			
			// aapt resource value: 0x7f1200f2
			public const int Validation_UrlIsNotCorrectFormat = 2131820786;
			
			// aapt resource value: 0x7f1200f3
			public const int Validation_UserWithSuchEmailExists = 2131820787;
			
			// aapt resource value: 0x7f1200f4
			public const int Validation_WrongEmailOrPassword = 2131820788;
			
			// aapt resource value: 0x7f1200f5
			public const int WatchRewardedVideo = 2131820789;
			
			// aapt resource value: 0x7f1200f6
			public const int WhatAreYouQuestionCaption = 2131820790;
			
			// aapt resource value: 0x7f1200f7
			public const int WhatAreYouQuestionTitle = 2131820791;
			
			// aapt resource value: 0x7f1200f8
			public const int WhatAreYouRewardMessage = 2131820792;
			
			// aapt resource value: 0x7f1200f9
			public const int Writer = 2131820793;
			
			// aapt resource value: 0x7f1200fa
			public const int abc_action_bar_home_description = 2131820794;
			
			// aapt resource value: 0x7f1200fb
			public const int abc_action_bar_up_description = 2131820795;
			
			// aapt resource value: 0x7f1200fc
			public const int abc_action_menu_overflow_description = 2131820796;
			
			// aapt resource value: 0x7f1200fd
			public const int abc_action_mode_done = 2131820797;
			
			// aapt resource value: 0x7f1200fe
			public const int abc_activity_chooser_view_see_all = 2131820798;
			
			// aapt resource value: 0x7f1200ff
			public const int abc_activitychooserview_choose_application = 2131820799;
			
			// aapt resource value: 0x7f120100
			public const int abc_capital_off = 2131820800;
			
			// aapt resource value: 0x7f120101
			public const int abc_capital_on = 2131820801;
			
			// aapt resource value: 0x7f120102
			public const int abc_menu_alt_shortcut_label = 2131820802;
			
			// aapt resource value: 0x7f120103
			public const int abc_menu_ctrl_shortcut_label = 2131820803;
			
			// aapt resource value: 0x7f120104
			public const int abc_menu_delete_shortcut_label = 2131820804;
			
			// aapt resource value: 0x7f120105
			public const int abc_menu_enter_shortcut_label = 2131820805;
			
			// aapt resource value: 0x7f120106
			public const int abc_menu_function_shortcut_label = 2131820806;
			
			// aapt resource value: 0x7f120107
			public const int abc_menu_meta_shortcut_label = 2131820807;
			
			// aapt resource value: 0x7f120108
			public const int abc_menu_shift_shortcut_label = 2131820808;
			
			// aapt resource value: 0x7f120109
			public const int abc_menu_space_shortcut_label = 2131820809;
			
			// aapt resource value: 0x7f12010a
			public const int abc_menu_sym_shortcut_label = 2131820810;
			
			// aapt resource value: 0x7f12010b
			public const int abc_prepend_shortcut_label = 2131820811;
			
			// aapt resource value: 0x7f12010d
			public const int abc_searchview_description_clear = 2131820813;
			
			// aapt resource value: 0x7f12010e
			public const int abc_searchview_description_query = 2131820814;
			
			// aapt resource value: 0x7f12010f
			public const int abc_searchview_description_search = 2131820815;
			
			// aapt resource value: 0x7f120110
			public const int abc_searchview_description_submit = 2131820816;
			
			// aapt resource value: 0x7f120111
			public const int abc_searchview_description_voice = 2131820817;
			
			// aapt resource value: 0x7f12010c
			public const int abc_search_hint = 2131820812;
			
			// aapt resource value: 0x7f120112
			public const int abc_shareactionprovider_share_with = 2131820818;
			
			// aapt resource value: 0x7f120113
			public const int abc_shareactionprovider_share_with_application = 2131820819;
			
			// aapt resource value: 0x7f120114
			public const int abc_toolbar_collapse_description = 2131820820;
			
			// aapt resource value: 0x7f120115
			public const int admob_banner_id = 2131820821;
			
			// aapt resource value: 0x7f120116
			public const int androidx_startup = 2131820822;
			
			// aapt resource value: 0x7f120119
			public const int appbar_scrolling_view_behavior = 2131820825;
			
			// aapt resource value: 0x7f120117
			public const int app_caption = 2131820823;
			
			// aapt resource value: 0x7f120118
			public const int app_name = 2131820824;
			
			// aapt resource value: 0x7f12011b
			public const int bottomsheet_action_collapse = 2131820827;
			
			// aapt resource value: 0x7f12011c
			public const int bottomsheet_action_expand = 2131820828;
			
			// aapt resource value: 0x7f12011d
			public const int bottomsheet_action_expand_halfway = 2131820829;
			
			// aapt resource value: 0x7f12011e
			public const int bottomsheet_drag_handle_clicked = 2131820830;
			
			// aapt resource value: 0x7f12011f
			public const int bottomsheet_drag_handle_content_description = 2131820831;
			
			// aapt resource value: 0x7f12011a
			public const int bottom_sheet_behavior = 2131820826;
			
			// aapt resource value: 0x7f120120
			public const int character_counter_content_description = 2131820832;
			
			// aapt resource value: 0x7f120121
			public const int character_counter_overflowed_content_description = 2131820833;
			
			// aapt resource value: 0x7f120122
			public const int character_counter_pattern = 2131820834;
			
			// aapt resource value: 0x7f120123
			public const int clear_text_end_icon_content_description = 2131820835;
			
			// aapt resource value: 0x7f120124
			public const int close_drawer = 2131820836;
			
			// aapt resource value: 0x7f120125
			public const int common_google_play_services_enable_button = 2131820837;
			
			// aapt resource value: 0x7f120126
			public const int common_google_play_services_enable_text = 2131820838;
			
			// aapt resource value: 0x7f120127
			public const int common_google_play_services_enable_title = 2131820839;
			
			// aapt resource value: 0x7f120128
			public const int common_google_play_services_install_button = 2131820840;
			
			// aapt resource value: 0x7f120129
			public const int common_google_play_services_install_text = 2131820841;
			
			// aapt resource value: 0x7f12012a
			public const int common_google_play_services_install_title = 2131820842;
			
			// aapt resource value: 0x7f12012b
			public const int common_google_play_services_notification_channel_name = 2131820843;
			
			// aapt resource value: 0x7f12012c
			public const int common_google_play_services_notification_ticker = 2131820844;
			
			// aapt resource value: 0x7f12012d
			public const int common_google_play_services_unknown_issue = 2131820845;
			
			// aapt resource value: 0x7f12012e
			public const int common_google_play_services_unsupported_text = 2131820846;
			
			// aapt resource value: 0x7f12012f
			public const int common_google_play_services_update_button = 2131820847;
			
			// aapt resource value: 0x7f120130
			public const int common_google_play_services_update_text = 2131820848;
			
			// aapt resource value: 0x7f120131
			public const int common_google_play_services_update_title = 2131820849;
			
			// aapt resource value: 0x7f120132
			public const int common_google_play_services_updating_text = 2131820850;
			
			// aapt resource value: 0x7f120133
			public const int common_google_play_services_wear_update_text = 2131820851;
			
			// aapt resource value: 0x7f120134
			public const int common_open_on_phone = 2131820852;
			
			// aapt resource value: 0x7f120135
			public const int common_signin_button_text = 2131820853;
			
			// aapt resource value: 0x7f120136
			public const int common_signin_button_text_long = 2131820854;
			
			// aapt resource value: 0x7f120137
			public const int copy_toast_msg = 2131820855;
			
			// aapt resource value: 0x7f120138
			public const int default_web_client_id = 2131820856;
			
			// aapt resource value: 0x7f120139
			public const int error_a11y_label = 2131820857;
			
			// aapt resource value: 0x7f12013a
			public const int error_icon_content_description = 2131820858;
			
			// aapt resource value: 0x7f12013b
			public const int exposed_dropdown_menu_content_description = 2131820859;
			
			// aapt resource value: 0x7f12013c
			public const int fab_transformation_scrim_behavior = 2131820860;
			
			// aapt resource value: 0x7f12013d
			public const int fab_transformation_sheet_behavior = 2131820861;
			
			// aapt resource value: 0x7f12013e
			public const int facebook_app_id = 2131820862;
			
			// aapt resource value: 0x7f12013f
			public const int fallback_menu_item_copy_link = 2131820863;
			
			// aapt resource value: 0x7f120140
			public const int fallback_menu_item_open_in_browser = 2131820864;
			
			// aapt resource value: 0x7f120141
			public const int fallback_menu_item_share_link = 2131820865;
			
			// aapt resource value: 0x7f120142
			public const int fb_login_protocol_scheme = 2131820866;
			
			// aapt resource value: 0x7f120143
			public const int fcm_fallback_notification_channel_label = 2131820867;
			
			// aapt resource value: 0x7f120144
			public const int firebase_database_url = 2131820868;
			
			// aapt resource value: 0x7f120145
			public const int gcm_defaultSenderId = 2131820869;
			
			// aapt resource value: 0x7f120146
			public const int google_api_key = 2131820870;
			
			// aapt resource value: 0x7f120147
			public const int google_app_id = 2131820871;
			
			// aapt resource value: 0x7f120148
			public const int google_crash_reporting_api_key = 2131820872;
			
			// aapt resource value: 0x7f120149
			public const int google_storage_bucket = 2131820873;
			
			// aapt resource value: 0x7f12014a
			public const int hide_bottom_view_on_scroll_behavior = 2131820874;
			
			// aapt resource value: 0x7f12014b
			public const int icon_content_description = 2131820875;
			
			// aapt resource value: 0x7f12014c
			public const int item_view_role_description = 2131820876;
			
			// aapt resource value: 0x7f12014d
			public const int library_name = 2131820877;
			
			// aapt resource value: 0x7f12014e
			public const int m3_sys_motion_easing_emphasized = 2131820878;
			
			// aapt resource value: 0x7f12014f
			public const int m3_sys_motion_easing_emphasized_accelerate = 2131820879;
			
			// aapt resource value: 0x7f120150
			public const int m3_sys_motion_easing_emphasized_decelerate = 2131820880;
			
			// aapt resource value: 0x7f120151
			public const int m3_sys_motion_easing_emphasized_path_data = 2131820881;
			
			// aapt resource value: 0x7f120152
			public const int m3_sys_motion_easing_legacy = 2131820882;
			
			// aapt resource value: 0x7f120153
			public const int m3_sys_motion_easing_legacy_accelerate = 2131820883;
			
			// aapt resource value: 0x7f120154
			public const int m3_sys_motion_easing_legacy_decelerate = 2131820884;
			
			// aapt resource value: 0x7f120155
			public const int m3_sys_motion_easing_linear = 2131820885;
			
			// aapt resource value: 0x7f120156
			public const int m3_sys_motion_easing_standard = 2131820886;
			
			// aapt resource value: 0x7f120157
			public const int m3_sys_motion_easing_standard_accelerate = 2131820887;
			
			// aapt resource value: 0x7f120158
			public const int m3_sys_motion_easing_standard_decelerate = 2131820888;
			
			// aapt resource value: 0x7f120159
			public const int material_clock_display_divider = 2131820889;
			
			// aapt resource value: 0x7f12015a
			public const int material_clock_toggle_content_description = 2131820890;
			
			// aapt resource value: 0x7f12015b
			public const int material_hour_24h_suffix = 2131820891;
			
			// aapt resource value: 0x7f12015c
			public const int material_hour_selection = 2131820892;
			
			// aapt resource value: 0x7f12015d
			public const int material_hour_suffix = 2131820893;
			
			// aapt resource value: 0x7f12015e
			public const int material_minute_selection = 2131820894;
			
			// aapt resource value: 0x7f12015f
			public const int material_minute_suffix = 2131820895;
			
			// aapt resource value: 0x7f120160
			public const int material_motion_easing_accelerated = 2131820896;
			
			// aapt resource value: 0x7f120161
			public const int material_motion_easing_decelerated = 2131820897;
			
			// aapt resource value: 0x7f120162
			public const int material_motion_easing_emphasized = 2131820898;
			
			// aapt resource value: 0x7f120163
			public const int material_motion_easing_linear = 2131820899;
			
			// aapt resource value: 0x7f120164
			public const int material_motion_easing_standard = 2131820900;
			
			// aapt resource value: 0x7f120165
			public const int material_slider_range_end = 2131820901;
			
			// aapt resource value: 0x7f120166
			public const int material_slider_range_start = 2131820902;
			
			// aapt resource value: 0x7f120167
			public const int material_slider_value = 2131820903;
			
			// aapt resource value: 0x7f120168
			public const int material_timepicker_am = 2131820904;
			
			// aapt resource value: 0x7f120169
			public const int material_timepicker_clock_mode_description = 2131820905;
			
			// aapt resource value: 0x7f12016a
			public const int material_timepicker_hour = 2131820906;
			
			// aapt resource value: 0x7f12016b
			public const int material_timepicker_minute = 2131820907;
			
			// aapt resource value: 0x7f12016c
			public const int material_timepicker_pm = 2131820908;
			
			// aapt resource value: 0x7f12016d
			public const int material_timepicker_select_time = 2131820909;
			
			// aapt resource value: 0x7f12016e
			public const int material_timepicker_text_input_mode_description = 2131820910;
			
			// aapt resource value: 0x7f12016f
			public const int mtrl_badge_numberless_content_description = 2131820911;
			
			// aapt resource value: 0x7f120170
			public const int mtrl_checkbox_button_icon_path_checked = 2131820912;
			
			// aapt resource value: 0x7f120171
			public const int mtrl_checkbox_button_icon_path_group_name = 2131820913;
			
			// aapt resource value: 0x7f120172
			public const int mtrl_checkbox_button_icon_path_indeterminate = 2131820914;
			
			// aapt resource value: 0x7f120173
			public const int mtrl_checkbox_button_icon_path_name = 2131820915;
			
			// aapt resource value: 0x7f120174
			public const int mtrl_checkbox_button_path_checked = 2131820916;
			
			// aapt resource value: 0x7f120175
			public const int mtrl_checkbox_button_path_group_name = 2131820917;
			
			// aapt resource value: 0x7f120176
			public const int mtrl_checkbox_button_path_name = 2131820918;
			
			// aapt resource value: 0x7f120177
			public const int mtrl_checkbox_button_path_unchecked = 2131820919;
			
			// aapt resource value: 0x7f120178
			public const int mtrl_checkbox_state_description_checked = 2131820920;
			
			// aapt resource value: 0x7f120179
			public const int mtrl_checkbox_state_description_indeterminate = 2131820921;
			
			// aapt resource value: 0x7f12017a
			public const int mtrl_checkbox_state_description_unchecked = 2131820922;
			
			// aapt resource value: 0x7f12017b
			public const int mtrl_chip_close_icon_content_description = 2131820923;
			
			// aapt resource value: 0x7f12017c
			public const int mtrl_exceed_max_badge_number_content_description = 2131820924;
			
			// aapt resource value: 0x7f12017d
			public const int mtrl_exceed_max_badge_number_suffix = 2131820925;
			
			// aapt resource value: 0x7f12017e
			public const int mtrl_picker_a11y_next_month = 2131820926;
			
			// aapt resource value: 0x7f12017f
			public const int mtrl_picker_a11y_prev_month = 2131820927;
			
			// aapt resource value: 0x7f120180
			public const int mtrl_picker_announce_current_range_selection = 2131820928;
			
			// aapt resource value: 0x7f120181
			public const int mtrl_picker_announce_current_selection = 2131820929;
			
			// aapt resource value: 0x7f120182
			public const int mtrl_picker_announce_current_selection_none = 2131820930;
			
			// aapt resource value: 0x7f120183
			public const int mtrl_picker_cancel = 2131820931;
			
			// aapt resource value: 0x7f120184
			public const int mtrl_picker_confirm = 2131820932;
			
			// aapt resource value: 0x7f120185
			public const int mtrl_picker_date_header_selected = 2131820933;
			
			// aapt resource value: 0x7f120186
			public const int mtrl_picker_date_header_title = 2131820934;
			
			// aapt resource value: 0x7f120187
			public const int mtrl_picker_date_header_unselected = 2131820935;
			
			// aapt resource value: 0x7f120188
			public const int mtrl_picker_day_of_week_column_header = 2131820936;
			
			// aapt resource value: 0x7f120189
			public const int mtrl_picker_end_date_description = 2131820937;
			
			// aapt resource value: 0x7f12018a
			public const int mtrl_picker_invalid_format = 2131820938;
			
			// aapt resource value: 0x7f12018b
			public const int mtrl_picker_invalid_format_example = 2131820939;
			
			// aapt resource value: 0x7f12018c
			public const int mtrl_picker_invalid_format_use = 2131820940;
			
			// aapt resource value: 0x7f12018d
			public const int mtrl_picker_invalid_range = 2131820941;
			
			// aapt resource value: 0x7f12018e
			public const int mtrl_picker_navigate_to_current_year_description = 2131820942;
			
			// aapt resource value: 0x7f12018f
			public const int mtrl_picker_navigate_to_year_description = 2131820943;
			
			// aapt resource value: 0x7f120190
			public const int mtrl_picker_out_of_range = 2131820944;
			
			// aapt resource value: 0x7f120191
			public const int mtrl_picker_range_header_only_end_selected = 2131820945;
			
			// aapt resource value: 0x7f120192
			public const int mtrl_picker_range_header_only_start_selected = 2131820946;
			
			// aapt resource value: 0x7f120193
			public const int mtrl_picker_range_header_selected = 2131820947;
			
			// aapt resource value: 0x7f120194
			public const int mtrl_picker_range_header_title = 2131820948;
			
			// aapt resource value: 0x7f120195
			public const int mtrl_picker_range_header_unselected = 2131820949;
			
			// aapt resource value: 0x7f120196
			public const int mtrl_picker_save = 2131820950;
			
			// aapt resource value: 0x7f120197
			public const int mtrl_picker_start_date_description = 2131820951;
			
			// aapt resource value: 0x7f120198
			public const int mtrl_picker_text_input_date_hint = 2131820952;
			
			// aapt resource value: 0x7f120199
			public const int mtrl_picker_text_input_date_range_end_hint = 2131820953;
			
			// aapt resource value: 0x7f12019a
			public const int mtrl_picker_text_input_date_range_start_hint = 2131820954;
			
			// aapt resource value: 0x7f12019b
			public const int mtrl_picker_text_input_day_abbr = 2131820955;
			
			// aapt resource value: 0x7f12019c
			public const int mtrl_picker_text_input_month_abbr = 2131820956;
			
			// aapt resource value: 0x7f12019d
			public const int mtrl_picker_text_input_year_abbr = 2131820957;
			
			// aapt resource value: 0x7f12019e
			public const int mtrl_picker_today_description = 2131820958;
			
			// aapt resource value: 0x7f12019f
			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131820959;
			
			// aapt resource value: 0x7f1201a0
			public const int mtrl_picker_toggle_to_day_selection = 2131820960;
			
			// aapt resource value: 0x7f1201a1
			public const int mtrl_picker_toggle_to_text_input_mode = 2131820961;
			
			// aapt resource value: 0x7f1201a2
			public const int mtrl_picker_toggle_to_year_selection = 2131820962;
			
			// aapt resource value: 0x7f1201a3
			public const int mtrl_switch_thumb_group_name = 2131820963;
			
			// aapt resource value: 0x7f1201a4
			public const int mtrl_switch_thumb_path_checked = 2131820964;
			
			// aapt resource value: 0x7f1201a5
			public const int mtrl_switch_thumb_path_morphing = 2131820965;
			
			// aapt resource value: 0x7f1201a6
			public const int mtrl_switch_thumb_path_name = 2131820966;
			
			// aapt resource value: 0x7f1201a7
			public const int mtrl_switch_thumb_path_pressed = 2131820967;
			
			// aapt resource value: 0x7f1201a8
			public const int mtrl_switch_thumb_path_unchecked = 2131820968;
			
			// aapt resource value: 0x7f1201a9
			public const int mtrl_switch_track_decoration_path = 2131820969;
			
			// aapt resource value: 0x7f1201aa
			public const int mtrl_switch_track_path = 2131820970;
			
			// aapt resource value: 0x7f1201ab
			public const int mtrl_timepicker_cancel = 2131820971;
			
			// aapt resource value: 0x7f1201ac
			public const int mtrl_timepicker_confirm = 2131820972;
			
			// aapt resource value: 0x7f1201ad
			public const int navDetails = 2131820973;
			
			// aapt resource value: 0x7f1201ae
			public const int navFAQ = 2131820974;
			
			// aapt resource value: 0x7f1201af
			public const int navGetMoreCheck = 2131820975;
			
			// aapt resource value: 0x7f1201b0
			public const int navHistory = 2131820976;
			
			// aapt resource value: 0x7f1201b1
			public const int navLogout = 2131820977;
			
			// aapt resource value: 0x7f1201b2
			public const int navOnboarding = 2131820978;
			
			// aapt resource value: 0x7f1201b3
			public const int navPrivacy = 2131820979;
			
			// aapt resource value: 0x7f1201b4
			public const int navProfile = 2131820980;
			
			// aapt resource value: 0x7f1201b5
			public const int navRegister = 2131820981;
			
			// aapt resource value: 0x7f1201b6
			public const int navSendFeedback = 2131820982;
			
			// aapt resource value: 0x7f1201b7
			public const int navSettings = 2131820983;
			
			// aapt resource value: 0x7f1201b8
			public const int navUploadNew = 2131820984;
			
			// aapt resource value: 0x7f1201b9
			public const int open_drawer = 2131820985;
			
			// aapt resource value: 0x7f1201ba
			public const int password_toggle_content_description = 2131820986;
			
			// aapt resource value: 0x7f1201bb
			public const int path_password_eye = 2131820987;
			
			// aapt resource value: 0x7f1201bc
			public const int path_password_eye_mask_strike_through = 2131820988;
			
			// aapt resource value: 0x7f1201bd
			public const int path_password_eye_mask_visible = 2131820989;
			
			// aapt resource value: 0x7f1201be
			public const int path_password_strike_through = 2131820990;
			
			// aapt resource value: 0x7f1201bf
			public const int project_id = 2131820991;
			
			// aapt resource value: 0x7f1201c0
			public const int search_menu_title = 2131820992;
			
			// aapt resource value: 0x7f1201c1
			public const int searchbar_scrolling_view_behavior = 2131820993;
			
			// aapt resource value: 0x7f1201c2
			public const int searchview_clear_text_content_description = 2131820994;
			
			// aapt resource value: 0x7f1201c3
			public const int searchview_navigation_content_description = 2131820995;
			
			// aapt resource value: 0x7f1201c4
			public const int side_sheet_accessibility_pane_title = 2131820996;
			
			// aapt resource value: 0x7f1201c5
			public const int side_sheet_behavior = 2131820997;
			
			// aapt resource value: 0x7f1201c6
			public const int status_bar_notification_info_overflow = 2131820998;
			
			// aapt resource value: 0x7f1201c7
			public const int strBottomLine = 2131820999;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
