using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

using VoxelBusters.NativePlugins;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class WayPointBehaviour : MonoBehaviour {

    
    private bool IsActive = false;

    [SerializeField]
    private WayPointType Type;

    [SerializeField]
    private EasyTween Animation;

    [SerializeField]
    private GameObject Next;

    // Info container
    [SerializeField]
    private Text Title;

    [SerializeField]
    private Text TextField;

    // Image
    [SerializeField, Header("Image")]
    private Image Image;

    /// <summary>
    /// Audio
    /// </summary>
    [SerializeField, Header("Audio")]
    private AudioStreamBehaviour Audio;

    /// <summary>
    /// AV
    /// </summary>
    [SerializeField, Header("Video")]
    private VideoStreamWayPoint Video;

    [SerializeField, Header("Questions")]
    private Text Question;

    [SerializeField]
    private string WrongColor = "#a62650";

    [SerializeField]
    private string RightColor = "#16b75a";

    [SerializeField]
    private Checkbox[] Answers;

    // Website
    [SerializeField, Header("Website")]
    private Button LinkButton;
    [SerializeField]
    private Text LinkText;
    [SerializeField]
    private Sprite Logo360Video;

    /// <summary>
    /// WAYPOINT_SNAPSHOT
    /// </summary>

    [SerializeField, Header("Snap")]
    private string PathForSnap = "SnapShotHackeo/";

    [SerializeField]
    private string FileName = "SnapShot{0}.jpg";

    [SerializeField]
    private Image ResultImage;

    private Texture2D WatermarkTexture;

    [SerializeField]
    private Sprite WatermarkDefault;

    [SerializeField]
    private ScannerMenuUIManager Information;

    [SerializeField]
    private ScannerMenuUIManager Snap;

    [SerializeField]
    private ScannerMenuUIManager Review;

    private CanvasAnimationBehaviour MainCanvas;

    private Texture2D SnapTexture;

    /// <summary>
    /// ! WAYPOINT_SNAPSHOT
    /// </summary>

    // NB important element for validation
    private WayPointItem Item;
    private bool QuestionAnswered = false;

    private SNAP_STEP SnapStep;


    private bool CanGoNext = false;

    void Start() {
        if(Answers.Length >= 1) {
            Answers[0].FieldChanged += value => OnCheckBoxChanged(value, 0);
        }
        if(Answers.Length >= 2) {
            Answers[1].FieldChanged += value => OnCheckBoxChanged(value, 1);
        }
        if(Answers.Length >= 3) {
             Answers[2].FieldChanged += value => OnCheckBoxChanged(value, 2);
        }
        if(Answers.Length >= 4) {
            Answers[3].FieldChanged += value => OnCheckBoxChanged(value, 3);
        }
    }

    private void OnCheckBoxChanged(bool isChecked, int answer) {
        if(isChecked) {
            for(int i = 0; i < Answers.Length; i++) {
                if(answer != i && Answers[i].IsChecked()) {
                    Answers[i].ToggleBox(false);
                }
            }
        }
    }

    private void SetupText(WayPointItem item) {

    }

    private void SetupAudio(WayPointItem item) {
        Audio.SetAudioClip(item.Audio);
    }

    private void SetupVideo(WayPointItem item) {
        Video.SetUrl(item.urlVideo, false);
    }

    private void SetupQuestion(WayPointItem item) {

        if(item.Answers.Count > Answers.Length) {
            Debug.LogError("INVALID number of answer for question");
        }

        Waypoint mWaypoint = WaypointManager.GetInstance().Get(Item.Id);
        Question mQuestion = mWaypoint.Content.GetQuestion(Item.IdQuestion);
        Answer mChosenAnswer = mQuestion.GetCheckedAnswer();
        

        for (int i = 0; i < item.Answers.Count && i < Answers.Length; i++) {
            Answers[i].SetLabel(item.Answers[i].Label);
            Answers[i].SetColorSelect(ColoredUI.GetInstance().CurrentColor, true);

            // Something is wrong with the checkbox 
            if(Answers[i].IsChecked()) {
                Answers[i].ToggleBox(false);
            }

            // User has answered already
            if(mChosenAnswer != null && mChosenAnswer.Id == item.Answers[i].Id) {
                if(!Answers[i].IsChecked()) {
                    Answers[i].ToggleBox(false);
                }
                Answers[i].SetColorSelect(item.Answers[i].Correct ? RightColor : WrongColor, true);
                
            }

            Answers[i].SetClickEnable(mChosenAnswer == null);

            Answers[i].gameObject.SetActive(true);
        }

        // Disable extra UI answer
        for(int i = Answers.Length - 1; i > item.Answers.Count - 1; i--) {
            Answers[i].gameObject.SetActive(false);
        }

        Question.text = Item.Question;

        QuestionAnswered = (mChosenAnswer != null);

        TextField.gameObject.SetActive(mChosenAnswer == null ? false : true);
    }

    private void SetupImage(WayPointItem item) {
        
        // GIF Reading managed by native plugins
        if(item.Image != null && !item.Media.IsImageGIF()) {

            // is GIF component exists ?
            UniGifImage mGif = Image.gameObject.GetComponent<UniGifImage>();
            if(mGif != null){
                mGif.enabled = false;
            }

            Image.sprite = item.Image;
        }

        // GIF
        else if(item.Media.IsImageGIF() == true) {

            UniGifImage mGif = Image.gameObject.GetComponent<UniGifImage>();
            if(mGif == null) {
                mGif = Image.gameObject.AddComponent<UniGifImage>();
            }
            mGif.enabled = true;
            mGif.m_Image = Image;
            mGif.Start();
            mGif.LoadFromMedia(item.Media);
            mGif.Play();

        }
    }

    private void SetupCapture(WayPointItem item) {
        
        if(MainCanvas == null) {
            MainCanvas = GameObject.Find("CanvasMain/Container").GetComponent<CanvasAnimationBehaviour>();
        }
        if(MainCanvas == null) {
            Debug.LogError("Cannot find CanvasMain/Container");
        }


        if(EventManager.GetInstance ()
						.CurrentEvent.LogoImage != null) {

            WatermarkTexture = UIUtility.LoadTexture2DFromMedia(EventManager.GetInstance ()
						.CurrentEvent.LogoImage);

        } else {
        
             WatermarkTexture = UIUtility.GetSubTexture(
                 WatermarkDefault.texture ,
                 WatermarkDefault.rect
             );
        }
    }

    private void SetupLink(WayPointItem item) {

        LinkText.text = item.LinkURL;
        LinkButton.onClick.AddListener( delegate {
            Application.OpenURL(item.LinkURL);
        });

       if(item.LinkURL.Contains("youtu.be") || item.LinkURL.Contains("youtube.com")) {
            LinkText.text = LocalizationManager.Instance.GetText("WAYPOINT_SHOW_VIDEO");
            var mListImg = LinkButton.GetComponentsInChildren<Image>();
            if(mListImg.Length > 0) {

                foreach(Image mSingleImg in mListImg) {
                    if(mSingleImg.gameObject != LinkButton.gameObject) {
                        mSingleImg.sprite = Logo360Video;
                        break;
                    }
                }
             }
        }
         
    }

    /**
    VALIDATION
    */

    void ValidateVideo() {
        if(Video != null) {
            Video.Stop();
        }

        CanGoNext = true;
    }

    void ValidateAudio() {
        if(Audio != null) {
            Audio.PauseSound();
        }
    
        CanGoNext = true;
    }

    void ValidateQuestion() {
        if(QuestionAnswered ) {
            CanGoNext = true;
            return;
        }

        Waypoint mWaypoint = WaypointManager.GetInstance().Get(Item.Id);
        Question mQuestion = mWaypoint.Content.GetQuestion(Item.IdQuestion);

        for(int i = 0; i < Answers.Length && i < Item.Answers.Count; i++) {
            if(Item.Answers[i].Correct) {
                Answers[i].SetColorSelect(RightColor, true);
            }
            if(Answers[i].IsChecked() && !Item.Answers[i].Correct) {
                Answers[i].SetColorSelect(WrongColor, true);
            }

            if(Answers[i].IsChecked() && !mWaypoint.IsUnlocked && mQuestion.GetCheckedAnswer() == null) {
                // if user already got it right don't send Update Waypoint
                APIManager.GetInstance().UpdateQuestionInfos(Item.RealId, Item.Answers[i].Id);
                mQuestion.AnswerQuestion(Item.Answers[i].Id);
                WaypointManager.GetInstance().CommitChanges();
            }

            if(Answers[i].IsChecked() && !mWaypoint.IsUnlocked && Item.Answers[i].Correct) {
                VisitorManager.GetInstance().AddScore(AppConstants.SCORE_GOOD_ANSWER);
            }

            Answers[i].SetClickEnable(false);
        }

        TextField.gameObject.SetActive(true);
        QuestionAnswered = true;
        Next.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetText(WayPointUIManager.GetInstance().GoNextStepLabel);

    }

    public string GetFileNameScreenShot() {
        return string.Format(FileName,Item.Id.ToString ());
    }

    public string GetPathScreenShot(bool PersistentPathApp) {       
		
		return (PersistentPathApp ? Application.persistentDataPath + "/" : string.Empty ) + PathForSnap;
	}

    public string GetFullPathScreenShot() {
        
        return GetPathScreenShot(true) + GetFileNameScreenShot();
    }

    void ValidateCapture() {
        
         // OnTakingPhotoReview
        if(SnapStep == SNAP_STEP.REVIEW_PHOTO) {
            
            byte[] pictureData = SnapTexture.EncodeToJPG(100);

            APIManager.GetInstance().UploadImage(pictureData);

            if(PlayerPrefs.GetInt(AppConstants.PREF_SAVING_PHOTO) == 1 ) {
                // save the modified picture to Gallery
				NPBinding.MediaLibrary.SaveImageToGallery(pictureData, OnSaveSaveToGalleryFinished);
            }

            Invoke("GoNextWithoutValidation" , 1f);
        }
    }

    void OnSaveSaveToGalleryFinished (bool _success)
	{
        
	}

    public void SetupWayPointItem(WayPointItem item) {

        Item = item;
        
        if(item == null) { 
            return;
        }

        if(Title != null) {
            Title.text = item.Title;
        }
        if(TextField != null) {
            TextField.text = item.Text;
        }

        switch(Type) {
            case WayPointType.TEXT:
            SetupText(item);
            break;

            case WayPointType.AUDIO:
            SetupAudio(item);
            break;

            case WayPointType.VIDEO:
            SetupVideo(item);
            break;

            case WayPointType.QUESTION:
            SetupQuestion(item);
            break;

            case WayPointType.IMAGE:
            SetupImage(item);
            break;

            case WayPointType.SNAP:
            SetupCapture(item);
            break;

            case WayPointType.LINK:
            SetupLink(item);
            break;
        }

        CanGoNext = false;
    }

    public void Validate() {

        switch(Type) {
            case WayPointType.AUDIO:
            ValidateAudio();
            break;

            case WayPointType.VIDEO:
            ValidateVideo();
            break;

            case WayPointType.QUESTION:
            ValidateQuestion();
            break;

            case WayPointType.SNAP:
            ValidateCapture();
            break;

            default:
            CanGoNext = true;
            break;
        }

        // Refresh ranking
        VisitorManager.GetInstance().RefreshRanking();
    }

    public void Share() {

        SocialShareSheet share = new SocialShareSheet();

		share.Text = string.Format("Evénement {0}. Super regardez ça !" ,EventManager.GetInstance ()
						.CurrentEvent.Name);

        share.AttachImageAtPath(GetFullPathScreenShot());

		// iPad specific: configure popover presentation controller
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();

		// Use builder class to show native share UI
		NPBinding.Sharing.ShowView(share, FinishedSharing);
    }

    private void FinishedSharing(eShareResult _result)
	{

	}

    public void Skip() {
         ChangeStepSnap(SNAP_STEP.SKIP);
    }

    public void GoToReview() {
         ChangeStepSnap(SNAP_STEP.REVIEW_PHOTO);
    }

    public void GoToTakingPhoto() {
         ChangeStepSnap(SNAP_STEP.TAKING_PHOTO);
    }

    

    public void ChangeStepSnap(SNAP_STEP step) {
        // From Information to TAKING_PHOTO
        if(SnapStep == SNAP_STEP.INFORMATION && step == SNAP_STEP.TAKING_PHOTO) {
            MainCanvas.Hide(0.7f);
            Information.Hide();
            Snap.Show();

            // do not show again the information panel the next time 
            WayPointUIManager.GetInstance ().InformationPhotoDisplayed = true;
           
            SnapStep = step;
        } 
        // From Taking photo  TO Skip/Back
        else if (SnapStep == SNAP_STEP.TAKING_PHOTO && step == SNAP_STEP.SKIP) {
            MainCanvas.Show();
            CanGoNext = true;
            SnapStep = step;
            
            GoNext();
        }
        // From Review TO take new photo
        else if (SnapStep == SNAP_STEP.REVIEW_PHOTO && step == SNAP_STEP.TAKING_PHOTO) {
            MainCanvas.Hide(0.7f);
            Review.Hide();
            Snap.Show();
            SnapStep = step;
        }
        // From Taking Photo TO Review
        else if (SnapStep == SNAP_STEP.TAKING_PHOTO && step == SNAP_STEP.REVIEW_PHOTO) {
            StartCoroutine(TakingSnap(step));
        } else {
            // Do nothing
            Debug.LogWarning("This case should not exist (ignoring)");
            Debug.LogWarning("Current State " + SnapStep + " step asked " + step);
        }
    }

    private IEnumerator TakingSnap(SNAP_STEP step) {
        SnapShotBehaviour snapShotInstance = Camera.main.GetComponent<SnapShotBehaviour>();
                    Vector2 sizePicture = new Vector2(Screen.width - 50, Screen.height * 0.333f);
                    float WaterMarkPercent = 0.15f;

                    // Not the solution but a way to solve scaling issue related to vuforia splitting the screen...
                    snapShotInstance.TakeSnapShot(sizePicture,
                        new Rect(
                            Screen.width / 2 - sizePicture.x / 2, Screen.height / 2 - sizePicture.y / 2,
                            sizePicture.x, sizePicture.y
                        )
                    );

                    while(!snapShotInstance.IsSnapShotReady()) {
                        yield return new WaitForEndOfFrame();
                    }

                    SnapTexture = snapShotInstance.GetSnapShot();

                    if(WatermarkTexture.width != (int)(sizePicture.x *WaterMarkPercent)) {
                        
                        UIUtility.TextureScaler.scale(
                            WatermarkTexture,
                            (int)(sizePicture.x *WaterMarkPercent),
                             (int)(WatermarkTexture.height  * sizePicture.x * WaterMarkPercent / WatermarkTexture.width),
                            FilterMode.Trilinear
                        );
                    }

                    SnapTexture = UIUtility.AddWatermark(SnapTexture, WatermarkTexture);

                    UIUtility.SaveTextureToFile(
                        GetFullPathScreenShot(),
                        SnapTexture,
                        true
                    );

                    Sprite mResultSprite = Sprite.Create( SnapTexture,
                        new Rect(0, 0, SnapTexture.width, SnapTexture.height), new Vector2(0.5f, 0.5f), 100);
                    ResultImage.sprite = mResultSprite;

                    SnapStep = step;
                    Review.Show();
        yield return new WaitForSeconds(0.5f);
        MainCanvas.Show();
    }

    public void PrepareToBeSeen() {
        if(Type == WayPointType.SNAP) {
            
            SnapStep = !WayPointUIManager.GetInstance().InformationPhotoDisplayed ? SNAP_STEP.INFORMATION : SNAP_STEP.TAKING_PHOTO;
            
            if(SnapStep == SNAP_STEP.TAKING_PHOTO) {
                MainCanvas.Hide(0.7f);
                Information.Hide();
                Snap.Show();
            } else {
                Information.Show();
                Snap.Hide();
            }
            Review.Hide();
        }
    }

    public void Show() {

        if(!IsActive) {
            IsActive = true;
            Animation.OpenCloseObjectAnimation();
        }
    }

    public void Hide() {
        if(IsActive) {
            IsActive = false;
            Animation.OpenCloseObjectAnimation();
            if(Type == WayPointType.SNAP) {
                if(MainCanvas != null) {
                    MainCanvas.Show();
                }

                Invoke("HideSnapPanel", 1.0f);
            }
        }
    }

    void HideSnapPanel() {
        Information.Hide();
        Snap.Hide();
        Review.Hide();
    }

    public WayPointType GetTypeWayPoint() {
        return Type;
    }

    public void SetCanGoNextItem(bool mCanGoNext) {
        CanGoNext = mCanGoNext;
    }

    public bool CanGoNextItem() {
        return CanGoNext;
    }

    public void GoNext() {
        Validate();
        WayPointUIManager.GetInstance().GoNext();
    }

    void GoNextWithoutValidation() {
        CanGoNext = true;
        WayPointUIManager.GetInstance().GoNext();
    }
}
