// Part of the host (the player): the scenes of the build, one line each, with the root objects and the components
// that the scripts expect each scene to hold. "Name(A, B)" is a root object with components A and B (types found by
// name in the game's and the stand-ins' assemblies; a missing one is logged), "Parent/Name(...)" a child,
// "*Name" a root kept across loads (DontDestroyOnLoad), "Name#Tag" a tagged one, "Button=Type.Method" a button wired
// to a method, as the inspector does. Objects are blank placeholders.
// Awake runs in table order once the whole scene exists, so a scene's managers come before the scripts that use them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneTable
{
    public static readonly string[] Lines =
    {
        "LauncherScene: Main Camera#MainCamera(Camera); *Global(EventSystem); Global/LoadingTips(LoadingTips); Global/ConnectingServerCanvas(ConnectingServerCanvas); Global/HopHelpshift(HopHelpshift); Cheat(Cheat); PopupPanelManager(PopupPanelManager); GameObjectPoolManager(GameObjectPoolManager); FPSHelper(FPSHelper); Timmer(Timmer); UnityPerformanceHelper(UnityPerformanceHelper); Launcher(Launcher); Cheat/CheatPanel(Button=Cheat.OnButtonCheatClick); Cheat/LevelEditor(Button=Cheat.OnButtonLevelEditorClick)",
        "MapScene: UI(Canvas); UI-Overlay(Canvas); UI/HUD/UserInfo(UserInfo); UI/HUD/MapUINormal(MapUINormal); UI/HUD/MapUINormal/Content/Home(ButtonHome, Button=ButtonHome.OnClick, Button=MapUINormal.OnHomeClick); UI/HUD/MapUINormal/Content/Play(Button=MapUINormal.OnPlayClick); UI/HUD/MapUINormal/Content/CharacterInfo(Button=MapUINormal.OnCharacterInfoClick); UI/HUD/MapUINormal/Content/Settings(Button=PopupPanelManager.ShowSettingBox); UI/HUD/MapUINormal/Content/Shop(Button=PopupPanelManager.ShowDiamondShopBox); UI/HUD/MapUINormal/Content/Social(Button=MapUINormal.OnSocialClick); UI/HUD/MapUINormal/Content/MailBox(HopUIMailBoxEntry, MapMailBoxTips); UI/Box/MapUIInfo/Content/MapUITask(MapUITask); UI/Box/MapUIInfo/Content/MapUITask/Close(Button=MapUITask.OnCloseClick); UI/HUD/MapUIEditer/Back(Button=MapUIEditer.OnBackClick); UI/HUD/MapUIEditer(MapUIEditer); UI/HUD/MapUICharacterInfo(CanvasGroupFade, MapUICharacterInfo); UI/HUD/MapUICharacterInfo/Close(Button=MapUICharacterInfo.OnCloseClick); UI/HUD/SkinCustomizePanel(SkinCustomizePanel); UI/HUD/MapUISocial/Close(Button=MapUISocial.OnCloseClick); UI/HUD/MapUISocial(CanvasGroupFade, MapUISocial); UI/HUD/MapUIVisit/Back(Button=HopEnvController.FinishedVisit); UI/HUD/MapUIVisit(MapUIVisit); CutsceneManager(CutsceneManager); EventCutsceneTrigger(EventCutsceneTrigger); UI/HUD/Closeup(Closeup); EditorPressProgress(EditorPressProgress); TutorialManager(TutorialManager); HopEnvController(HopEnvController); UI/HUD/MapButtonEntryContainer(MapButtonEntryContainer); UI/HUD/MapButtonEntryContainer/DailyBonus/Content(Button=HopUIDailyBonusEntry.OnClick); UI/HUD/MapButtonEntryContainer/DailyBonus(HopUIDailyBonusEntry); UI/HUD/MapButtonEntryContainer/DiamondGift/Content(Button=HopUIDiamondGiftEntry.OnClick); UI/HUD/MapButtonEntryContainer/DiamondGift(HopUIDiamondGiftEntry); UI/HUD/MapButtonEntryContainer/FeatureGift/Content(Button=FeatureGiftEntry.OnClick); UI/HUD/MapButtonEntryContainer/FeatureGift(FeatureGiftEntry); UI/HUD/MapButtonEntryContainer/FoodTruck/Content(Button=FoodTruckActivityEntry.OnClick); UI/HUD/MapButtonEntryContainer/FoodTruck(FoodTruckActivityEntry); UI/HUD/MapButtonEntryContainer/PiggyBank/Content(Button=SaveMoneyActivityEntry.OnClick); UI/HUD/MapButtonEntryContainer/PiggyBank(SaveMoneyActivityEntry); UI/HUD/MapButtonEntryContainer/Balloon/Content(HighLightButton, Button=BalloonActivityEntry.OnClick); UI/HUD/MapButtonEntryContainer/Balloon(BalloonActivityEntry); UI/HUD/MapButtonEntryContainer/Easter/Content(Button=EasterDayActivityEntry.OnClick); UI/HUD/MapButtonEntryContainer/Easter/Content/EggCounter(EasterDayActivityEntryEggCounter); UI/HUD/MapButtonEntryContainer/Easter(EasterDayActivityEntry)",
        "LoadingScene: Main Camera#MainCamera(Camera); LoadingScene(LoadingScene)",
        "LevelScene: GridCamera#MainCamera(Camera, GridCamera, CameraShake); UI(Canvas); UI/HUD/UserInfo(UserInfo); UI/HUD/LevelTopBar(LevelTopBar); UI/HUD/SettingsBar(SettingsBar); UI/HUD/Props/Spoon(LevelPropButton, Button=LevelPropButton.OnClick); UI/HUD/Props/ColorBomb(LevelPropButton, Button=LevelPropButton.OnClick); UI/HUD/Props/Cross(LevelPropButton, Button=LevelPropButton.OnClick); UI/HUD/Props/Add5Moves(LevelPropButton, Button=LevelPropButton.OnClick); EffectController(EffectController); AnimCurveManager(AnimCurveManager); LevelRobot(LevelRobot); LevelController(LevelController)",
        "LevelEditorScene: Main Camera#MainCamera(Camera); LevelEditorUI(Canvas); LevelEditorUI/UserInfo(UserInfo); LevelEditorController(LEAssets, OperationManager, LECellViewManager, LevelEditorController); LevelEditorUI/Properties(PropertyViewManager); LevelEditorUI/Palette/Cells(Button=OperationManager.SelectCellBrush); LevelEditorUI/Palette/Jelly(Button=OperationManager.SelectElementBrush:Jelly); LevelEditorUI/Palette/CupCake(Button=OperationManager.SelectElementBrush:CupCake); LevelEditorUI/Palette/Disable(Button=OperationManager.SelectPropertyBrush:LEDisable); LevelEditorUI/Palette/Conveyor(Button=OperationManager.SelectPropertyBrush:LEConveyor); LevelEditorUI/Palette/Road(Button=OperationManager.SelectPropertyBrush:LERoad); LevelEditorUI/Palette/DyeRug(Button=OperationManager.SelectPropertyBrush:LEDyeRug); LevelEditorUI/Palette/Jam(Button=OperationManager.SelectPropertyBrush:LEJam); LevelEditorUI/Palette/Collection(Button=OperationManager.SelectPropertyBrush:LECollection); LevelEditorUI/Palette/Curtain(Button=OperationManager.SelectPropertyBrush:LECurtain); LevelEditorUI/Palette/Obstacle(Button=OperationManager.SelectPropertyBrush:LEObstacle); LevelEditorUI/Palette/Direction(Button=OperationManager.SelectPropertyBrush:LEDirection); LevelEditorUI/Palette/Exit(Button=OperationManager.SelectPropertyBrush:LEExit); LevelEditorUI/Palette/Generator(Button=OperationManager.SelectPropertyBrush:LEGenerator); LevelEditorUI/Palette/Shaft(Button=OperationManager.SelectPropertyBrush:LEShaft); LevelEditorUI/Palette/Teleporter(Button=OperationManager.SelectPropertyBrush:LETeleporter); LevelEditorUI/Palette/MoveToCamera(Button=OperationManager.SelectPropertyBrush:LEMoveToCamera); LevelEditorUI/Palette/Nozzle(Button=OperationManager.SelectPropertyBrush:LENozzle); LevelEditorUI/Palette/Erase(Toggle=OperationManager.set_isErasing); LevelEditorUI/Save(Button=LevelEditorController.SaveLevel); LevelEditorUI/Test(Button=LevelEditorController.TestLevel)",
    };

    // The prefabs whose components the scripts look up, one line each: a path prefix, then the root's components, then
    // "; Child/Path(A, B)" parts: named children (a blank one per path part) with their components. As in scene lines,
    // "Button=Type.Method" wires the part's button to a method of the Type on it or above it (the box), or else of the
    // live one; "Toggle=Type.Method" a toggle's change; "Type.field" sets that field of the Type above to the part,
    // as the inspector wires a reference (the buttons that the box's script wires itself).
    public static readonly string[] Prefabs =
    {
        "Assets/Art/AbResources/HopEnv/Charactors/: NavMeshAgent, Animator, MapCharactorObject",
        "Assets/Art/AbResources/HopEnv/Areas/DoorwayPrefab/DoorwayPrefab.prefab: ; DoorwayDoor(MapEnviromentObject); DoorwayFlowers(MapEnviromentObject); DoorwayAutoDoor(Animator, MapAutoDoor); Doorway_P1(MapPoint); Doorway_P1/C1; Buildings/T_DoorwayRepairDoor(MapBuildingInfoObject); Buildings/T_DoorwayPlantFlowers(MapBuildingInfoObject); DoorwayAnimalArea(MapAnimalArea); DoorwayAnimalArea/birdsHolder/BirdPoint1(MapBirdPoint); DoorwayAnimalArea/birdsHolder/BirdPoint2(MapBirdPoint); DoorwayAnimalArea/birdsHolder/BonusBirdPoint(MapBirdPoint); DoorwayAnimalArea/southPoint(MapBirdPoint); DoorwayPond/Fish(SkeletonAnimation, MapFish); DoorwaySign(MapSign); DoorwaySign/signText(Text, UITextAutoUpdateArabic, MapSign.signText)",
        "Assets/Art/AbResources/HopEnv/Areas/EntrancePrefab/EntrancePrefab.prefab: ; EntranceFloor(MapEnviromentObject); EntranceCouch(MapEnviromentObject); EntrancePainting(MapEnviromentObject); Entrance_P1(MapPoint); Entrance_P1/C1; Entrance_P2(MapPoint); Entrance_P2/C1; Entrance_P2/C4; Indicators/EntranceCouch(MapCameraViewPoint, MapIndicatorObject); Indicators/EntranceCouch/EditorView/icon(SpriteRenderer); Indicators/EntranceCouch/NoticeView; Indicators/EntrancePainting(MapCameraViewPoint, MapIndicatorObject); Indicators/EntrancePainting/EditorView/icon(SpriteRenderer); Indicators/EntrancePainting/NoticeView; Buildings/T_EntranceCleanFloor(MapBuildingInfoObject); Buildings/T_EntranceCouch(MapBuildingInfoObject); Buildings/T_EntranceHangPainting(MapBuildingInfoObject); Buildings/T_EntranceFramePainting(MapBuildingInfoObject); Buildings/T_EntranceMeettheNeighbors(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomPrefab.prefab: ; BedroomWishtree(MapWishingTree); Bedroom_P1(MapPoint); Bedroom_P1/C9; Buildings/T_BedroomCleanWishtree(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomWishtree_: MapWishingTreeItem; Ribbons/Ribbon1(Transform); Ribbons/Ribbon2(Transform); Ribbons/Ribbon3(Transform); Ribbons/Ribbon4(Transform); Ribbons/Ribbon5(Transform); Ribbons/Ribbon6(Transform); Ribbons/Ribbon7(Transform); Ribbons/Ribbon8(Transform); Ribbons/Ribbon9(Transform); Ribbons/Ribbon10(Transform)",
        "Assets/Art/AbResources/HopEnv/Areas/DoorwayLock.prefab: ; UIRotateLoading(UIRotateLoading); UIRotateLoading/loadingView(UIRotateLoading.loadingView); UIRotateLoading/finishedView(UIRotateLoading.finishedView)",
        "Assets/Art/AbResources/HopEnv/Areas/EntranceLock.prefab: ; UIRotateLoading(UIRotateLoading); UIRotateLoading/loadingView(UIRotateLoading.loadingView); UIRotateLoading/finishedView(UIRotateLoading.finishedView)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomLock.prefab: ; UIRotateLoading(UIRotateLoading); UIRotateLoading/loadingView(UIRotateLoading.loadingView); UIRotateLoading/finishedView(UIRotateLoading.finishedView)",
        "MTPurchaseManager/MTIPurchasePlatformItem: StoreBillingPlatform",
        "Popup/FoodTruckActivityMainUI: FoodTruckActivityMainUI; GiftBoxes/GiftBox0; GiftBoxes/GiftBox1; GiftBoxes/GiftBox2; GiftBoxes/GiftBox3; GiftBoxes/GiftBox4; GiftBoxes/GiftBox5; GiftBoxes/GiftBox6; GiftBoxes/GiftBox7; Play(Button=FoodTruckActivityMainUI.PlayLevel); Close(Button=FoodTruckActivityMainUI.ClosePanel)",
        "Popup/EasterDayActivityMainUI: EasterDayActivityMainUI; Eggs/Egg1(SkeletonGraphic); Eggs/Egg2(SkeletonGraphic); Eggs/Egg3(SkeletonGraphic); Eggs/Egg4(SkeletonGraphic); Eggs/Egg5(SkeletonGraphic); Play(Button=EasterDayActivityMainUI.PlayLevel); Close(Button=EasterDayActivityMainUI.ClosePanel); progressBar(ProgressBar, EasterDayActivityMainUI.progressBar)",
        "Popup/EasterDayActivityMapEnegyUI: UIBoxOverlayInfo, EasterDayActivityMapEnegyUI, EasterDayActivityMapEnegyUI.mask",
        "Popup/HopUIDailyBonus: HopUIDailyBonus; Cells/Day1(HopUIDailyBonusCell); Cells/Day2(HopUIDailyBonusCell); Cells/Day3(HopUIDailyBonusCell); Cells/Day4(HopUIDailyBonusCell); Cells/Day5(HopUIDailyBonusCell); Claim(Button=HopUIDailyBonus.Claim); Close(Button=HopUIDailyBonus.ClosePanel)",
        "Popup/DiamondShopBox: DiamondShopBox; Items/Item1(DiamondShopItem); Items/Item2(DiamondShopItem); Items/Item3(DiamondShopItem); Items/Item4(DiamondShopItem); Items/Item5(DiamondShopItem); Items/Item6(DiamondShopItem); More(Button=DiamondShopBox.UnFold, DiamondShopBox.MoreBtn); Items/Item1/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Items/Item2/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Items/Item3/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Items/Item4/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Items/Item5/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Items/Item6/Buy(UIButtonStatusHandle, Button=DiamondShopItem.OnBuy); Close(Button=DiamondShopBox.ClickClose); Rect_Normail(RectTransform, DiamondShopBox.Rect_Normail); Items/Item1/Text_name(UITextLanguage, DiamondShopItem.Text_name); Items/Item2/Text_name(UITextLanguage, DiamondShopItem.Text_name); Items/Item3/Text_name(UITextLanguage, DiamondShopItem.Text_name); Items/Item4/Text_name(UITextLanguage, DiamondShopItem.Text_name); Items/Item5/Text_name(UITextLanguage, DiamondShopItem.Text_name); Items/Item6/Text_name(UITextLanguage, DiamondShopItem.Text_name); Rect_Normail/savingPotItem(DiamondShopItemSavePot); Rect_Normail/savingPotItem/Text_name(UITextLanguage, DiamondShopItemSavePot.Text_name); Rect_Normail/savingPotItem_0",
        "Popup/StarAwards: UILevelReward; CoinReward/Coin/LabelCoinReward(Text); AdsButton(Button, AdsButtonColdDownDoubleLevelWinCoins, UILevelReward._adsButton)",
        "Popup/AddFiveStep: AddFiveStep; AdsButton(Button, AdsButtonColdDownAdd5)",
        "Popup/LevelStart: LevelStart; Play(LevelStart.playButton); Close(LevelStart.closeButton); Props/ColorBomb(Prop, Button=Prop.OnClick); Props/ColorBomb/unlockedView(Prop.unlockedView); Props/ColorBomb/unlockedView/itemRender(Prop.itemRender); Props/ColorBomb/unlockedView/selectedView(Prop.selectedView); Props/ColorBomb/unlockedView/numView(Prop.numView); Props/ColorBomb/unlockedView/numView/numLabel(Prop.numLabel); Props/ColorBomb/unlockedView/addView(Prop.addView); Props/Stripe(Prop, Button=Prop.OnClick); Props/Stripe/unlockedView(Prop.unlockedView); Props/Stripe/unlockedView/itemRender(Prop.itemRender); Props/Stripe/unlockedView/selectedView(Prop.selectedView); Props/Stripe/unlockedView/numView(Prop.numView); Props/Stripe/unlockedView/numView/numLabel(Prop.numLabel); Props/Stripe/unlockedView/addView(Prop.addView); Props/Square(Prop, Button=Prop.OnClick); Props/Square/unlockedView(Prop.unlockedView); Props/Square/unlockedView/itemRender(Prop.itemRender); Props/Square/unlockedView/selectedView(Prop.selectedView); Props/Square/unlockedView/numView(Prop.numView); Props/Square/unlockedView/numView/numLabel(Prop.numLabel); Props/Square/unlockedView/addView(Prop.addView); Props/Fire(Prop, Button=Prop.OnClick); Props/Fire/unlockedView(Prop.unlockedView); Props/Fire/unlockedView/itemRender(Prop.itemRender); Props/Fire/unlockedView/selectedView(Prop.selectedView); Props/Fire/unlockedView/numView(Prop.numView); Props/Fire/unlockedView/numView/numLabel(Prop.numLabel); Props/Fire/unlockedView/addView(Prop.addView)",
        "Popup/AddStarBox: AddStarBox; Play(Button=AddStarBox.OnLevelButtonClick); Close(Button=AddStarBox.OnClose)",
        "Popup/Alert: Alert; OK(Button=Alert.OnEnsure, Alert._okButton); Cancel(Button=Alert.OnCancel, Alert._cancelButton); Close(Button=Alert.OnClose, Alert._closeButton); _content(Text, UITextAutoUpdateArabic, Alert._content)",
        "Popup/NoVideoAdsBox: Alert; OK(Button=Alert.OnEnsure); Close(Button=Alert.OnClose)",
        "Popup/ConfirmBox: ConfirmBox; OK(Button=ConfirmBox.OnEnsure); Cancel(Button=ConfirmBox.OnCancel); Close(Button=ConfirmBox.OnClose)",
        "Popup/BalloonActivityMainUI: BalloonActivityMainUI; Play(Button=BalloonActivityMainUI.PlayLevel); Info(Button=BalloonActivityMainUI.ShowDescUI); Rank(Button=BalloonActivityMainUI.ShowRankUI); Close(Button=BalloonActivityMainUI.ClosePanel)",
        "Popup/BalloonCollectPromptAddFive: BalloonCollectPromptAddFive; Play(Button=BalloonCollectPromptAddFive.KeepPlaying); Close(Button=BalloonCollectPromptAddFive.OnClose)",
        "Popup/CharacterInfoPanel: CharacterInfoPanel; Close(Button=CharacterInfoPanel.OnClose); relation(Text, UITextAutoUpdateArabic, CharacterInfoPanel.relation); biography(Text, UITextAutoUpdateArabic, CharacterInfoPanel.biography)",
        "CharacterInfoHead/HeadPrefab: CharacterInfoHeadIcon, Button=CharacterInfoHeadIcon.OnClick",
        "Popup/CheatPanel: CheatPanel; Close(Button=CheatPanel.OnClose); Commands(CheatPanel.bg); Command(Button=CheatPanel.onButtonClick:self, CheatPanel._cheatButton); Command/Label(Text); UserTime(InputField, CheatPanel.userTimeText); UserTime/Placeholder(Text, InputField._placeholder)",
        "ErrorBox: ErrorBox; Close(Button=ErrorBox.Hide)",
        "Popup/CoinSaleGiftBoxPop: CoinSaleGiftBoxPop; Buttons(CoinSaleGiftBoxPop.ButtonContent); Buttons/Buy(Button=CoinSaleGiftBoxPop.Purchase); Close(Button=CoinSaleGiftBoxPop.Close); Title(UITextLanguage, CoinSaleGiftBoxPop.Title)",
        "Popup/CoinSaleFeatureGiftBoxPop: CoinSaleFeatureGiftBoxPop; Buttons(CoinSaleFeatureGiftBoxPop.ButtonContent); Buttons/Buy(Button=CoinSaleFeatureGiftBoxPop.Purchase); Close(Button=CoinSaleFeatureGiftBoxPop.Close); Title(UITextLanguage, CoinSaleFeatureGiftBoxPop.Title)",
        "Popup/EnergyBox: EnergyBox; Full(EnergyBox.fullView); Full/Send(Button=EnergyBox.OnSendFriends, EnergyBox.fullSendButton); Countdown(EnergyBox.countdownView); Countdown/Buy(Button=EnergyBox.OnBuy); Countdown/Ask(Button=EnergyBox.OnAskFriends, EnergyBox.countdownAskButton); Close(Button=EnergyBox.OnClose)",
        "Popup/EvaluationBox: EvaluationBox; Like(Button=EvaluationBox.Like); DisLike(Button=EvaluationBox.DisLike); Close(Button=EvaluationBox.OnClose)",
        "Popup/FacebookConnectedBox: FacebookConnectedBox; OK(Button=FacebookConnectedBox.OnOk); Close(Button=FacebookConnectedBox.OnClose)",
        "Popup/GameQuitComfirmBox: GameQuitComfirmBox; Continue(Button=GameQuitComfirmBox.OnContinueClick); Quit(Button=GameQuitComfirmBox.OnQuitClick)",
        "Popup/InputNameBox: InputNameBox; OK(Button=InputNameBox.OnClick)",
        "Popup/LanguageSettingBox: LanguageSettingBox; Languages/en(Button=LanguageSettingBox.OnSelect:en); Languages/ar(Button=LanguageSettingBox.OnSelect:ar); OK(Button=LanguageSettingBox.OnConfirm); Close(Button=LanguageSettingBox.OnClose)",
        "Popup/NetworkDisconnectivityBox: NetworkDisconnectivityBox; Close(Button=NetworkDisconnectivityBox.OnClose)",
        "Popup/NotEnoughStorageBox: NotEnoughStorageBox; Close(Button=NotEnoughStorageBox.OnClose)",
        "Popup/NoticeBox: NoticeBox; OK(Button=NoticeBox.OnConfirm); NotNow(Button=NoticeBox.OnNotNow); content(Text, UITextAutoUpdateArabic, NoticeBox.content)",
        "Popup/PropBuyBox: PropBuyBox; Buy(Button=PropBuyBox.OnBuyItem); Close(Button=PropBuyBox.OnClose)",
        "Popup/PropClaimBox: PropClaimBox; Claim(Button=PropClaimBox.OnClaim); Close(Button=PropClaimBox.OnClose)",
        "Popup/PurchasePromptBox: PurchasePromptBox; Succeeded(PurchasePromptBox.succView); Succeeded/Continue(Button=PurchasePromptBox.OnContinue, PurchasePromptBox.succButton); Failed(PurchasePromptBox.failedView); Failed/Continue(Button=PurchasePromptBox.OnContinue); Succeeded/Name(UITextLanguage, PurchasePromptBox.succName); Failed/Title(UITextLanguage, PurchasePromptBox.failedTitle); Failed/Des(UITextLanguage, PurchasePromptBox.failedDes); Failed/Continue/Label(UITextLanguage, PurchasePromptBox.failedButton)",
        "Popup/RatingGameFeedbackBox: RatingGameFeedbackBox; OK(Button=RatingGameFeedbackBox.OnConfirm); Close(Button=RatingGameFeedbackBox.OnClose)",
        "Popup/ResourcesDownloadBox: ResourcesDownloadBox; Download(ResourcesDownloadBox.downloadInfoView); Download/Start(Button=ResourcesDownloadBox.OnStart, ResourcesDownloadBox.downloadStartButton); Download/Pause(Button=ResourcesDownloadBox.OnPause, ResourcesDownloadBox.downloadPauseButton); Disconnected(ResourcesDownloadBox.disconnectView); Close(Button=ResourcesDownloadBox.OnClose)",
        "Popup/SaveMoneyActivityBox: SaveMoneyActivityBox; Normal/Buy(HighLightButton, Button=SaveMoneyActivityBox.Buy, SaveMoneyActivityBox._buyNormal); Blue/Buy(HighLightButton, Button=SaveMoneyActivityBox.Buy, SaveMoneyActivityBox._buyBlue); Close(Button=SaveMoneyActivityBox.Close); _desc(Text, UITextAutoUpdateArabic, SaveMoneyActivityBox._desc)",
        "Popup/SendMessageBox: SendMessageBox; Close(Button=SendMessageBox.OnClose); Send(Button=SendMessageBox.OnSend, SendMessageBox.sendButton); Friend(SendMessageItem, SendMessageBox.itemTemplate, Button=SendMessageItem.OnSelectChanged)",
        "Popup/SettingBox: SettingBox; Music(Toggle=SettingBox.OnMusic, SettingBox.musicToggle); Sound(Toggle=SettingBox.OnSound, SettingBox.soundToggle); Language(Button=SettingBox.OnLanguage); Rate(Button=SettingBox.OnRate, SettingBox.rateButton); Support(Button=SettingBox.OnSupport); Achievement(Button=SettingBox.OnAchievement, SettingBox.achievementButton); Connect(Button=SettingBox.ConnectFaceBook, SettingBox.facebookDisconnectedButton); Disconnect(Button=SettingBox.DisConnectFaceBook, SettingBox.facebookConnectedButton); UserId(Button=SettingBox.OnUserInfo); Close(Button=SettingBox.OnClose); Names/P0/Locked; Names/P0/Name(Button=SettingBox.OnChangeName:0); Names/C4/Locked; Names/C4/Name(Button=SettingBox.OnChangeName:1); Names/C9/Locked; Names/C9/Name(Button=SettingBox.OnChangeName:2)",
        "Popup/TaskUpdateShow: TaskUpdateShow; OK(Button=TaskUpdateShow.ConfirmUpdate, TaskUpdateShow.btn_ok)",
        "Popup/TimeSpeedUpBox: TimeSpeedUpBox; Building(TimeSpeedUpBox.buildingView); Building/SpeedUp(Button=TimeSpeedUpBox.OnSpeedUp); Finished(TimeSpeedUpBox.finishedView); Close(Button=TimeSpeedUpBox.OnClose)",
        "Popup/UserSyncChooseBox: UserSyncChooseBox; Local(Button=UserSyncChooseBox.OnLocal); Server(Button=UserSyncChooseBox.OnServer)",
        "Tutor/TutorCanvas: tutoBtn; BottomPanel(tutoBtn._bottomPanel, Button=tutoBtn.OnBottomPanelClick); _title(Text, UITextAutoUpdateArabic, tutoBtn._title); _content(Text, UITextAutoUpdateArabic, tutoBtn._content)",
        "Bubbles/SpeechBubble: SpeechBubble; Text(Text, UITextAutoUpdateArabic)",
        "Bubbles/NoticeBubble: NoticeBubble; _text(Text, UITextAutoUpdateArabic, NoticeBubble._text)",
        "UI/MailBox/MailBoxUI: MailBoxUI; Claim(Button=MailBoxUI.OnClaim); Close(Button=MailBoxUI.OnClose); _content(Text, UITextAutoUpdateArabic, MailBoxUI._content)",
        "Activity/EasterDay/Mapegg: MapEggManager; Egg_e_1/Collider(BoxCollider); Egg_e_2/Collider(BoxCollider); Egg_e_3/Collider(BoxCollider); Egg_e_4/Collider(BoxCollider); Egg_h_1/Collider(BoxCollider); Egg_h_2/Collider(BoxCollider); Egg_h_3/Collider(BoxCollider)",
        "Assets/Art/AbResources/DailyEventFoodTruck/DailyEventFoodTruck.prefab: IcecreamCar; WaitPoints/WaitPoint1(Transform); WaitPoints/WaitPoint2(Transform); WaitPoints/WaitPoint3(Transform); WaitPoints/WaitPoint4(Transform); WaitPoints/WaitPoint5(Transform); CustomPool/Customer1(IcecreamCarCustomer); CustomPool/Customer2(IcecreamCarCustomer); CustomPool/Customer3(IcecreamCarCustomer); CustomPool/Customer4(IcecreamCarCustomer); CustomPool/Customer5(IcecreamCarCustomer)",
        "Assets/Art/AbResources/Activity/DailyEventBalloon/DailyEventBalloon_Map.prefab: FireBalloon",
        "Activity/EasterDay/LvRewardsEggInfo: ; EggInfo(EasterDayActivityLvRewardUI); EggInfo/Eggs/Egg1(SkeletonGraphic); EggInfo/Eggs/Egg2(SkeletonGraphic); EggInfo/Eggs/Egg3(SkeletonGraphic); EggInfo/Eggs/Egg4(SkeletonGraphic); EggInfo/Eggs/Egg5(SkeletonGraphic)",
        "Level/Elements/: SkeletonAnimation",
        "Level/Additions/: SkeletonAnimation",
        "Level/Elements/SpineAlarmClock: ; Number(AlarmClockNumber)",
        "Effects/Particle/Umbrella/Umbrella_strike_: ; Feather/Trail; Feather/Burst",
        "Level/Elements/SpineUmbrella: ; Center",
    };

    // The components that the scripts add themselves at runtime: the pool manager's pools, the PooledObj it puts on
    // the copies of a prefab that has none, and the overlay info a box gives itself (PopupPanel.Awake), so that only
    // boxes own the dim among the box holder's children. A blank prefab or object holds none (see Placeholder.AddedAtRuntime).
    public static readonly Type[] AddedAtRuntime = { typeof(GameObjectPool), typeof(PooledObj), typeof(UIBoxOverlayInfo) };

    // The serialized fields ("Type.field") that a prefab leaves empty: the map camera follows a target only when one
    // is given, and the map prefab's camera is the scene's, handed on by HopEnvController; the map's canvases are the
    // scene's (see SetSceneData); an Arabic layout takes the label it is on. A placeholder leaves them empty too (see
    // Placeholder.LeftEmpty).
    public static readonly string[] LeftEmpty = { "MapCamera._followTarget", "MapManager.mapCamera", "HopEnvController.uiRoot", "HopEnvController.uiOverlayRoot", "UITextAutoUpdateArabic.text" };

    private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

    // Registers every scene of the table with the stand-in's SceneManager.
    public static void Register()
    {
        foreach (string line in Lines)
        {
            int colon = line.IndexOf(':');
            string scene = line.Substring(0, colon).Trim();
            string body = line.Substring(colon + 1);
            SceneManager.HostRegisterScene(scene, () => Build(scene, body));
        }
        Placeholder.PrefabBuilder = BuildPrefab;
        Placeholder.AddedAtRuntime = AddedAtRuntime;
        Placeholder.LeftEmpty = LeftEmpty;
    }

    // A prefab line's parts: the root's components, then "Child/Path(A, B)" children (made by name) with theirs.
    private static List<KeyValuePair<GameObject, string>> PrefabParts(GameObject prefab, string body)
    {
        List<KeyValuePair<GameObject, string>> parts = new List<KeyValuePair<GameObject, string>>();
        string[] entries = body.Split(';');
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i].Trim();
            GameObject target = prefab;
            int open = entry.IndexOf('(');
            if (i > 0)
            {
                target = prefab.transform.Find(open >= 0 ? entry.Substring(0, open).Trim() : entry).gameObject;
                entry = open >= 0 ? entry.Substring(open + 1, entry.LastIndexOf(')') - open - 1) : string.Empty;
            }
            foreach (string c in entry.Split(','))
                if (c.Trim().Length > 0)
                    parts.Add(new KeyValuePair<GameObject, string>(target, c.Trim()));
        }
        return parts;
    }

    private static void BuildPrefab(string path, GameObject prefab)
    {
        foreach (string line in Prefabs)
        {
            int colon = line.IndexOf(": ");
            if (!path.StartsWith(line.Substring(0, colon)))
                continue;
            List<KeyValuePair<GameObject, string>> parts = PrefabParts(prefab, line.Substring(colon + 2));
            List<KeyValuePair<GameObject, string>> wired = new List<KeyValuePair<GameObject, string>>();
            foreach (KeyValuePair<GameObject, string> c in parts)
            {
                Type type = c.Value.IndexOf('=') < 0 ? FindType(c.Value) : null;
                if (type == null)
                    wired.Add(c);
                else if (c.Key.GetComponents(type).Length == 0)
                    c.Key.AddComponent(type); // its blanks are filled in the live copies, after the wiring below
            }
            foreach (KeyValuePair<GameObject, string> c in wired)
                Wire(c.Key, c.Value);
            WireArrays(prefab, parts);
            SetPrefabData(prefab);
        }
    }

    // What a prefab holds in serialized fields that the scripts read (as SetSceneData for a scene's objects).
    private static void SetPrefabData(GameObject prefab)
    {
        foreach (MapAnimalArea area in prefab.GetComponentsInChildren<MapAnimalArea>(true))
        {
            // Its bird points under birdsHolder, the point birds leave by, and two ambient birds.
            area.birdsHolder = area.transform.Find("birdsHolder");
            area.southPoint = area.transform.Find("southPoint").GetComponent<MapBirdPoint>();
            area.southPoint.transform.localPosition = new Vector3(-20f, 0f, 0f);
            area.birdCount = 2;
        }
        foreach (FoodTruckActivityMainUI truck in prefab.GetComponents<FoodTruckActivityMainUI>())
        {
            // Its eight gift boxes (milestones 2, 5, 9 and 15, before and reached), all hidden at first.
            Transform boxes = prefab.transform.Find("GiftBoxes");
            truck.giftBoxIcons = new GameObject[boxes.childCount];
            for (int i = 0; i < boxes.childCount; i++)
            {
                truck.giftBoxIcons[i] = boxes.GetChild(i).gameObject;
                truck.giftBoxIcons[i].SetActive(false);
            }
        }
        if (prefab.GetComponents<CheatPanel>().Length > 0) // its command button is a hidden template, copied for each command
            prefab.transform.Find("Command").gameObject.SetActive(false);
        foreach (IcecreamCar car in prefab.GetComponents<IcecreamCar>()) // what the truck's and the balloon's bubbles say
            car.sBubbleContex = new[] { "DailyEvent_FoodTruck_Bubble1", "DailyEvent_FoodTruck_Bubble2" };
        foreach (FireBalloon balloon in prefab.GetComponents<FireBalloon>())
            balloon.sBubbleContex = new[] { "DailyEvent_Balloon_Bubble1", "DailyEvent_Balloon_Bubble2" };
        foreach (EasterDayActivityLvRewardUI eggInfo in prefab.GetComponentsInChildren<EasterDayActivityLvRewardUI>(true)) // its five egg slots
            eggInfo._eggs = eggInfo.transform.Find("Eggs").GetComponentsInChildren<Spine.Unity.SkeletonGraphic>(true);
        foreach (EasterDayActivityMainUI easter in prefab.GetComponents<EasterDayActivityMainUI>()) // its bar counts the five eggs
            easter.progressBar.maxValue = EasterDayActivityController.MAX_EGG;
        foreach (DiamondShopItemSavePot pot in prefab.GetComponentsInChildren<DiamondShopItemSavePot>(true))
        {
            // The pig's still animation for each state, and what its bubble says before and after the minimum.
            pot.SpineName1 = SaveMoneyActivityBox.PIG_ANIM_STILL_1;
            pot.SpineName2 = SaveMoneyActivityBox.PIG_ANIM_STILL_2;
            pot.SpineName3 = SaveMoneyActivityBox.PIG_ANIM_STILL_3;
            pot.SpineName4 = SaveMoneyActivityBox.PIG_ANIM_STILL_4;
            pot.SpineName5 = SaveMoneyActivityBox.PIG_ANIM_STILL_5;
            pot.Context1 = "DailyEvent_SaveMoney_Content1";
            pot.Context2 = "DailyEvent_SaveMoney_Content2";
        }
        foreach (MapCharactorObject character in prefab.GetComponents<MapCharactorObject>())
        {
            // Its controller's talk clips play once, for four seconds, then it stands (or sits) again.
            Animator animator = prefab.GetComponent<Animator>();
            animator.HostAddExit("Talk", MapCharactorObject.StandAction, 4f);
            animator.HostAddExit("SitTalk", MapCharactorObject.SitAction, 4f);
            animator.HostAddExit(MapCharactorObject.StandUpAction, MapCharactorObject.StandAction, 1f);
        }
        foreach (MapEggManager eggs in prefab.GetComponents<MapEggManager>())
        {
            // Its egg spots lie apart on the map, two units from each other.
            for (int i = 0; i < prefab.transform.childCount; i++)
                prefab.transform.GetChild(i).localPosition = new Vector3(2f * i - 6f, 0f, 0f);
        }
        foreach (SettingBox settings in prefab.GetComponents<SettingBox>())
        {
            // Its name rows, each named after the object it names, with the locked view and the unlocked one (its button).
            Transform names = prefab.transform.Find("Names");
            settings.nameItems = new NameItem[names.childCount];
            for (int i = 0; i < names.childCount; i++)
            {
                Transform row = names.GetChild(i);
                settings.nameItems[i] = new NameItem { name = row.name, lockView = row.Find("Locked").gameObject, unlockView = row.Find("Name").gameObject };
            }
        }
        foreach (CoinSaleGiftBoxPop sale in prefab.GetComponents<CoinSaleGiftBoxPop>()) // its title: the pack's name, by its store key
            sale.Title.langKey = "iap.name.";
        foreach (CoinSaleFeatureGiftBoxPop feature in prefab.GetComponents<CoinSaleFeatureGiftBoxPop>())
            feature.Title.langKey = "iap.name.";
        foreach (DiamondShopItem item in prefab.GetComponentsInChildren<DiamondShopItem>(true)) // the shop's packs and piggy bank
            item.Text_name.langKey = "iap.name.";
        foreach (PurchasePromptBox prompt in prefab.GetComponents<PurchasePromptBox>())
        {
            // The pack bought by its store key; the failure's title, text and button by the result ("failed", "invalid"...).
            prompt.succName.langKey = "iap.name.";
            prompt.failedTitle.langKey = "purchase.title.";
            prompt.failedDes.langKey = "purchase.des.";
            prompt.failedButton.langKey = "purchase.button.";
        }
        foreach (UILevelReward reward in prefab.GetComponents<UILevelReward>()) // the coin counter's group, hidden once the coins fly
            reward.LabelCoinReward = reward.transform.Find("CoinReward/Coin/LabelCoinReward").GetComponent<UnityEngine.UI.Text>();
        foreach (MapBirdPoint point in prefab.GetComponentsInChildren<MapBirdPoint>(true))
            if (point.name.StartsWith("Bonus")) // the bonus birds of BirdsWeights
                point.targetBirdTypes = new[] { BirdType.BlackMagpie, BirdType.WhiteHomer, BirdType.Flamingo, BirdType.Peacock, BirdType.BaldEagle };
        foreach (MapWishingTreeItem tree in prefab.GetComponents<MapWishingTreeItem>()) // each ribbon's art (its sprite names the flying ribbon's skin)
            foreach (Transform ribbon in tree.ribbons)
                ribbon.Find("Ribbon").GetComponent<SpriteRenderer>().sprite = (Sprite)Placeholder.Load(ribbon.name, typeof(Sprite));
    }

    // A root component's public array of components holds the line's children that carry its element type, in table
    // order, as the inspector wires a list of a prefab's parts (DiamondShopBox.items).
    private static void WireArrays(GameObject prefab, List<KeyValuePair<GameObject, string>> parts)
    {
        foreach (Component owner in prefab.GetComponents<Component>())
        {
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type element = f.FieldType.GetElementType();
                if (!f.FieldType.IsArray || !typeof(Component).IsAssignableFrom(element) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    continue;
                List<Component> found = new List<Component>();
                foreach (KeyValuePair<GameObject, string> c in parts)
                    if (c.Key != prefab && FindType(c.Value) == element)
                        found.Add(c.Key.GetComponent(element));
                if (found.Count == 0)
                    continue;
                Array array = Array.CreateInstance(element, found.Count);
                for (int i = 0; i < found.Count; i++)
                    array.SetValue(found[i], i);
                f.SetValue(owner, array);
            }
        }
    }

    private static void Build(string scene, string body)
    {
        Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
        List<KeyValuePair<GameObject, string>> wired = new List<KeyValuePair<GameObject, string>>();
        foreach (string part in body.Split(';'))
        {
            string entry = part.Trim();
            if (entry.Length == 0)
                continue;
            string path = entry;
            string[] components = new string[0];
            int open = entry.IndexOf('(');
            if (open >= 0)
            {
                path = entry.Substring(0, open).Trim();
                components = entry.Substring(open + 1, entry.LastIndexOf(')') - open - 1).Split(',');
            }
            bool keep = path.StartsWith("*");
            if (keep)
                path = path.Substring(1);
            string tag = null;
            int hash = path.IndexOf('#');
            if (hash >= 0)
            {
                tag = path.Substring(hash + 1);
                path = path.Substring(0, hash);
            }
            GameObject go = MakeObject(made, path);
            if (tag != null)
                go.tag = tag;
            if (keep)
                UnityEngine.Object.DontDestroyOnLoad(go);
            foreach (string c in components)
            {
                string name = c.Trim();
                if (name.Length == 0)
                    continue;
                // "Button=Type.Method": wired once the whole scene exists (see Wire).
                if (name.IndexOf('=') >= 0)
                {
                    wired.Add(new KeyValuePair<GameObject, string>(go, name));
                    continue;
                }
                Type type = FindType(name);
                if (type == null)
                {
                    Debug.LogError("SceneTable: " + scene + ": no component type '" + name + "'");
                    continue;
                }
                Component added = Placeholder.AddComponent(go, type);
                SetSceneData(added);
            }
        }
        foreach (KeyValuePair<GameObject, string> w in wired)
            Wire(w.Key, w.Value);
    }

    // An inspector wiring of a scene or prefab part: "Button=Type.Method" (the button's onClick), "Toggle=Type.Method"
    // (the toggle's change, given the new value if the method takes it), both to the Type on the part or above it, or
    // else to the live one when clicked; "Button=Type.Method:value" calls it with that fixed argument (":self" the part itself); "Type.field":
    // that field of the Type above holds the part (or its component of the field's type).
    private static void Wire(GameObject go, string entry)
    {
        int equals = entry.IndexOf('=');
        string handler = equals >= 0 ? entry.Substring(equals + 1).Trim() : entry;
        int dot = handler.LastIndexOf('.');
        Type type = dot > 0 ? FindType(handler.Substring(0, dot)) : null;
        if (type == null)
        {
            Debug.LogError("SceneTable: " + go.name + ": no component type for '" + entry + "'");
            return;
        }
        string member = handler.Substring(dot + 1);
        string argument = null;
        int colon = member.IndexOf(':');
        if (colon >= 0)
        {
            argument = member.Substring(colon + 1);
            member = member.Substring(0, colon);
        }
        Component target = null;
        for (Transform t = go.transform; t != null && target == null; t = t.parent)
            foreach (Component c in t.gameObject.GetComponents<Component>())
                if (type.IsInstanceOfType(c))
                    target = c;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        if (equals < 0)
        {
            FieldInfo field = type.GetField(member, flags);
            field.SetValue(target, field.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(field.FieldType));
            return;
        }
        UnityEngine.Events.UnityEventBase ev;
        MethodInfo method;
        object[] arguments = null;
        if (argument != null)
        {
            ev = go.GetComponent<UnityEngine.UI.Button>().onClick;
            method = Array.Find(type.GetMethods(flags), m => m.Name == member && m.GetParameters().Length == 1);
            if (method != null)
                arguments = new[] { argument == "self" ? go : Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
        }
        else if (entry.Substring(0, equals).Trim() == "Toggle")
        {
            ev = go.GetComponent<UnityEngine.UI.Toggle>().onValueChanged;
            method = type.GetMethod(member, flags, null, new[] { typeof(bool) }, null) ?? type.GetMethod(member, flags, null, Type.EmptyTypes, null);
        }
        else
        {
            ev = go.GetComponent<UnityEngine.UI.Button>().onClick;
            method = type.GetMethod(member, flags, null, Type.EmptyTypes, null);
        }
        if (method == null)
        {
            Debug.LogError("SceneTable: " + go.name + ": no method '" + handler + "'");
            return;
        }
        ev.HostAddPersistentCall(target, type, method, arguments);
    }

    // What the scene file holds in serialized fields that the scripts read, then Unity's OnAfterDeserialize.
    // Runs before the components' Awake (the scene is built inside a batch).
    private static void SetSceneData(Component c)
    {
        if (c is LevelPropButton propButton) propButton.type = (PropsType)Enum.Parse(typeof(PropsType), c.name); // each prop button offers the prop it is named after
        if (c is MapUIBase panel) panel.hopEnvStatus = (HopEnvStatus)Enum.Parse(typeof(HopEnvStatus), c.GetType().Name.Substring(5)); // MapUI<Status>, shown in that status
        if (c is MapUIEditer editer) { UIElementEffect back = editer.backButton; UnityEngine.Object.DestroyImmediate(back.effectView.gameObject); back.effectView = editer.transform.Find("Back"); back.activeChange = true; back.activeChangeTarget = back.effectView.gameObject; back.showAction = back.gameObject.AddComponent<UIElementEffectFadeInAction>(); back.hideAction = back.gameObject.AddComponent<UIElementEffectFadeOutAction>(); back.activeChangeTarget.SetActive(false); } // its back button fades the Back button in and out
        if (c is MapUITask taskList) Wire(taskList.itemPrefab.gameObject, "Button=MapUITaskItem.OnButtonClick"); // a task item's button starts its task
        if (c is SkinCustomizePanel skinPanel) { Wire(skinPanel.itemTemplate.gameObject, "Button=SkinChoiceItem.OnClick"); skinPanel.itemTemplate.gameObject.SetActive(false); } // a skin choice's button shows that skin; the template itself is hidden
        if (c is SkinCustomizePanel choices)
        {
            // The choices and Confirm lie in the content that the panel shows and hides (hidden until it shows), named
            // Content, as CutsceneSim finds it.
            Transform content = ((GameObject)typeof(ContentUIBase<SkinCustomizePanel>).GetField("_content", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(choices)).transform;
            content.name = "Content";
            choices.itemHolder.SetParent(content, false);
            GameObject confirm = Placeholder.CreateGameObject("Confirm", false);
            confirm.transform.SetParent(content, false);
            Wire(confirm, "Button=SkinCustomizePanel.OnClickConfirm");
            content.gameObject.SetActive(false);
        }
        if (c is Closeup closeup) ((GameObject)typeof(Closeup).GetField("_content", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closeup)).name = "Content"; // its content as CutsceneSim finds it
        if (c is MapUICharacterInfo heads) { FieldInfo head = typeof(MapUICharacterInfo).GetField("headPrefab", BindingFlags.Instance | BindingFlags.NonPublic); UnityEngine.Object.DestroyImmediate((GameObject)head.GetValue(heads)); head.SetValue(heads, Placeholder.Load("CharacterInfoHead/HeadPrefab", typeof(GameObject))); } // its head template is a prefab (a head's button opens its character's box)
        if (c is HopEnvController hop) { hop.mapCamera.camera.tag = "MainCamera"; hop.uiRoot = GameObject.Find("UI").GetComponent<Canvas>(); hop.uiOverlayRoot = GameObject.Find("UI-Overlay").GetComponent<Canvas>(); hop.uiRoot.worldCamera = hop.mapCamera.camera; } // the map's camera is the scene's, and draws its UI canvas; its canvases are the scene's UI and UI-Overlay
        if (c is MapButtonEntryContainer column) { column.inCurveAction = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.6f, 0f)); column.upCurveAction = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)); } // slide from the start x to the target (the first 60% is read), move up from 0 to 1
        if (c is MapButtonEntry entry) while (entry.transform.childCount > 1) entry.transform.GetChild(1).SetParent(entry.transform.GetChild(0), false); // its parts (label, icon, counter) sit in its content, the first child
        if (c is EasterDayActivityEntry easter) { UnityEngine.Object.DestroyImmediate(easter.counter.gameObject); easter.counter = easter.transform.Find("Content/EggCounter").GetComponent<EasterDayActivityEntryEggCounter>(); } // its egg counter is the one in its content
        if (c is EasterDayActivityEntry eggBar) eggBar.counter.progressBar.maxValue = EasterDayActivityController.MAX_EGG; // its counter's bar counts the five eggs
        if (c is UserInfo userInfo) { EnergyPropertyView lives = userInfo.energyPropertyView; GameObject hearts = Placeholder.CreateGameObject("hearts", false); hearts.transform.SetParent(lives.transform, false); lives.icon.SetParent(hearts.transform, false); lives.heartNum.transform.SetParent(hearts.transform, false); } // the heart and its count sit in a group that unlimited lives hide, beside the unlimited icon and the timer
        if (c is BalloonActivityEntry balloon) { UnityEngine.Object.DestroyImmediate(balloon.content.gameObject); balloon.content = (RectTransform)balloon.transform.GetChild(0); } // its content is the first child (its button)
        if (c is MapUISocial social)
        {
            // The new-visitor count sits in its own badge, the item template on the items' holder; an item's box
            // ([HideInInspector]) is set when the panel shows.
            GameObject badge = Placeholder.CreateGameObject("newVisitors", false);
            badge.transform.SetParent(social.visitorGroup.transform, false);
            social.visitorNew.transform.SetParent(badge.transform, false);
            social.itemPrefab.transform.SetParent(social.itemHolder, false);
            if (social.itemPrefab.box != null)
                UnityEngine.Object.DestroyImmediate(social.itemPrefab.box.gameObject);
            // The visit-neighbour item (its button on it) sits on the items' holder, laid out after the friends.
            social.visitNeighbour.SetParent(social.itemHolder, false);
            social.visitNeighbourButton.transform.SetParent(social.visitNeighbour, false);
        }
        if (c is UserInfo info) info.energyPropertyView.heartCoolDown.gameObject.AddComponent<UITextAutoUpdateArabic>(); // the lives' countdown label lays out its Arabic text
        if (c is GameObjectPoolManager pool)
        {
            // One (empty) pool list for each place but None, in PoolPlace order.
            int places = Enum.GetValues(typeof(PoolPlace)).Length - 1;
            pool.configArray = new GameObjectPoolManager.ArrayWrapper[places];
            for (int i = 0; i < places; i++)
                pool.configArray[i] = new GameObjectPoolManager.ArrayWrapper();
        }
        try
        {
            if (c is ISerializationCallbackReceiver receiver)
                receiver.OnAfterDeserialize();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static GameObject MakeObject(Dictionary<string, GameObject> made, string path)
    {
        if (made.TryGetValue(path, out GameObject go))
            return go;
        int slash = path.LastIndexOf('/');
        go = Placeholder.CreateGameObject(slash >= 0 ? path.Substring(slash + 1) : path, false);
        if (slash >= 0)
            go.transform.SetParent(MakeObject(made, path.Substring(0, slash)).transform, false);
        made[path] = go;
        return go;
    }

    // A component type by its name or full name, from the game's assembly first, then the stand-ins'.
    public static Type FindType(string name)
    {
        if (s_types.TryGetValue(name, out Type found))
            return found;
        foreach (string assembly in new[] { "Program", "UnityEngine", "Sdks" })
        {
            Assembly a;
            try
            {
                a = Assembly.Load(assembly);
            }
            catch (Exception)
            {
                continue;
            }
            foreach (Type t in a.GetTypes())
            {
                if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    found = t;
                    break;
                }
            }
            if (found != null)
                break;
        }
        s_types[name] = found;
        return found;
    }
}
