using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.ListCells;
using DraveTo.Views.Message;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Infras;


namespace DraveTo.Forms.Views.Message
{
	/// <summary>
	/// Message list with an Inbox/Outbox/Draft switch, an optional date filter, and a floating
	/// button for a new message.
	/// </summary>
	public class MessageListPage : BasePage<MessageViewModel>
	{
		/// <summary>
		/// This field is null until Initialize has run, and it stays null if Initialize throws
		/// before the assignment.
		/// </summary>
		public ListView MessageList = null;
		public MessageListPage ()
		{
			try {
				Title = "Messages";
				ToolbarItems.Clear();
				var filterToolbarItem = new ToolbarItem(){

					Text="Filter",
					Priority= 0,
					Order= ToolbarItemOrder.Default,
					Icon=Device.OnPlatform<string>("_ic_filter.png","_ic_filter.png","//Assets/_ic_filter.png"),
					Command=new Command(()=>{
						Method_FilterMessage();
					})
				};
				var refreshToolbarItem = new ToolbarItem(){

					Text = "Refresh",
					Priority = 0,
					Order = ToolbarItemOrder.Default,
					Icon = Device.OnPlatform<string>("_ic_refresh.png", "_ic_refresh.png", "//Assets/_ic_refresh.png"),
					Command = new Command(async () => {
                       await LoadMessage();
					})
				};
				ToolbarItems.Add(filterToolbarItem);
                // Manual refresh is added only on Windows Phone. Other platforms use
                // pull-to-refresh.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    ToolbarItems.Add(refreshToolbarItem);
                }
				Initialize ();
			} catch (Exception ex) {  
				ProcessExceptionMessage ("MessageListPage", "Constructor", ex);
			}
		}
		protected override async void OnAppearing ()
		{
			try {
				base.OnAppearing ();
				// After the first load, the page reloads only when IS_REFRESH_REQUIRED has been
				// set elsewhere.
				if (!IsViewLoaded) {
					await ViewModel.GetMessageListAsync();
					await LoadMessage ();
					IsViewLoaded = true;
				}
				else{
					if(Settings.Current.IS_REFRESH_REQUIRED)
						await LoadMessage ();
					// The flag is cleared even if LoadMessage returned early, so a skipped reload
					// is not retried on the next appearance.
					Settings.Current.IS_REFRESH_REQUIRED = false;
				}
			} catch (Exception ex) {  
				ProcessExceptionMessage ("MessageListPage", "OnAppering", ex);
			}
		}
		protected override void OnDisappearing ()
		{
			try {
				base.OnDisappearing ();
			} catch (Exception ex) {  
				ProcessExceptionMessage ("MessageListPage", "OnDisappearing", ex);
			}
		}
		public void Initialize()
		{
			try{
				MessageList = new ListView (ListViewCachingStrategy.RecycleElement) {
						HasUnevenRows = true,
						VerticalOptions=LayoutOptions.FillAndExpand,
						IsPullToRefreshEnabled=true,
						IsRefreshing = true,
						RefreshCommand = ViewModel.RefreshCommand,
						ItemTemplate = new DataTemplate (typeof(MessageListCell)),
						SeparatorVisibility=SeparatorVisibility.None,
				};
				// The list's spinner follows IsProcessing, the same flag LoadMessage uses as its
				// re-entry guard.
				MessageList.SetBinding<MessageViewModel> (ListView.IsRefreshingProperty,vm => vm.IsProcessing);
                MessageList.SetBinding<MessageViewModel>(ItemsView<Cell>.ItemsSourceProperty, vm => vm.MessageItemsList, BindingMode.TwoWay);
                MessageList.ItemTapped += Evnt_MessageList_ItemTapped;

				var btnSegment = new BrareMexSegmentControl{
					SegmentNames=new string[]{ "Inbox", "Outbox", "Draft" },
					VerticalOptions=LayoutOptions.Center,
					HorizontalOptions=LayoutOptions.FillAndExpand
				};
				// The segment index is MESSAGE_SPAN: 0 Inbox, 1 Outbox, 2 Draft, in the order of
				// SegmentNames.
				btnSegment.SetBinding<MessageViewModel> (BrareMexSegmentControl.SelectedSegmentIndexProperty, vm => vm.MESSAGE_SPAN,BindingMode.TwoWay);
				btnSegment.OnSegmentClick += MessageTypeSegment_OnSegmentClick;


                var content_button_seg = new ContentView
                {
					Content = btnSegment,
					Padding=new Thickness(5,5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                CalrarelHorizontalStackContent hor_btn_seg = new CalrarelHorizontalStackContent(content_button_seg)
                {
                    Spacing=1,
                    VerticalOptions=LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor=Color.White
                };

                var card_button_seg = new CalrarelCardView(hor_btn_seg);

                var grid_button_seg = new CalrarelHorizontalStackContent(card_button_seg)
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

				var inboxButton = new Button(){
					Text="Inbox",
                    HorizontalOptions=LayoutOptions.FillAndExpand
				};

				// The converter parameter is the span this button stands for. "0", "1" and "2"
				// must match each button's CommandParameter.
				inboxButton.SetBinding(Button.BackgroundColorProperty, new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanBackgroundColorConverter(),"0"));
				inboxButton.SetBinding(Button.TextColorProperty,new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanForegroundColorConverter(),"0"));
				inboxButton.Clicked += btnInboxOutbox_Clicked;
				inboxButton.CommandParameter = 0;

				var outboxButton = new Button(){
					Text="Outbox",
                    HorizontalOptions=LayoutOptions.FillAndExpand
				};
				outboxButton.SetBinding(Button.BackgroundColorProperty,new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanBackgroundColorConverter(),"1"));
				outboxButton.SetBinding(Button.TextColorProperty,new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanForegroundColorConverter(),"1"));
				outboxButton.Clicked += btnInboxOutbox_Clicked;
				outboxButton.CommandParameter = 1;

				var draftButton = new Button(){
					Text="Draft",
                    HorizontalOptions=LayoutOptions.FillAndExpand
				};
				draftButton.SetBinding(Button.BackgroundColorProperty,new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanBackgroundColorConverter(),"2"));
				draftButton.SetBinding(Button.TextColorProperty, new Binding("MESSAGE_SPAN", BindingMode.TwoWay, new DaySpanForegroundColorConverter(),"2"));
				draftButton.Clicked += btnInboxOutbox_Clicked;
				draftButton.CommandParameter = 2;

				CalrarelHorizontalStackContent messageTypeButtons = new CalrarelHorizontalStackContent(inboxButton, outboxButton, draftButton)
				{
                   HorizontalOptions=LayoutOptions.FillAndExpand,
                   VerticalOptions=LayoutOptions.Center,
					Padding=new Thickness(0),
					Spacing = 5
				};
                
				var searchIcon = new CalrarelImage("_ic_send.png"){
					HorizontalOptions=LayoutOptions.StartAndExpand,
					VerticalOptions= LayoutOptions.CenterAndExpand,
				};

                var searchFilterTapGesture = new TapGestureRecognizer();
                searchIcon.GestureRecognizers.Add(searchFilterTapGesture);
                searchFilterTapGesture.Tapped += Evnt_MsgSearch_Tapped;

				var fromText = new CalrarelLabel(NamedSize.Small, "From:",false, false,true, Align.Left)
				{
					WidthRequest=40
				};
				var fromDatePicker = new CalrarelNullableDatePicker("FROM_DATE",150,null,null,"- -/- -/- - - -");
				var fromDateRow = new CalrarelHorizontalStackContent(fromText,fromDatePicker)
				{
					Padding=new Thickness(0),
					Spacing=0,
                    HorizontalOptions=LayoutOptions.Start,
				};

				var toText = new CalrarelLabel(NamedSize.Small, "To:",false, false,true, Align.Left)
				{
					WidthRequest=40,
					HorizontalTextAlignment = TextAlignment.End
				};
				var toDatePicker = new CalrarelNullableDatePicker("TO_DATE",150,null,null,"- -/- -/- - - -");
				var toDateRow = new CalrarelHorizontalStackContent(toText,toDatePicker)
				{
					Padding=new Thickness(0),
					Spacing=0,
                    HorizontalOptions=LayoutOptions.Start,
				};

				var fromToHrMessageDate = new CalrarelVerticalStackContent(fromDateRow,toDateRow)
				{
					Spacing = 0,
					Padding=new Thickness(0)
				};

				var searchPanel = new CalrarelHorizontalStackContent (fromToHrMessageDate, searchIcon) 
				{ 
                    Spacing = 10,
					Padding = new Thickness(5,0),
					BackgroundColor=Color.White,
					HorizontalOptions=LayoutOptions.FillAndExpand,
					VerticalOptions=LayoutOptions.Start
				};
				// The date filter panel shows only while IS_FILTER_ENABLE is true. The Filter
				// toolbar item toggles it.
				searchPanel.SetBinding<MessageViewModel> (IsVisibleProperty, vm => vm.IS_FILTER_ENABLE);

				var grid_List = new CalrarelVerticalStackContent(MessageList)
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding=new Thickness(0),
					Spacing=0,
					BackgroundColor=Color.White

				};
				CalrarelCardView card_list = new CalrarelCardView(grid_List);

                // iOS and Android get the segment control, and Windows Phone gets the three
                // buttons. Both set MESSAGE_SPAN.
                var content = new CalrarelVerticalStackContent(Device.OnPlatform<CalrarelHorizontalStackContent>(grid_button_seg, grid_button_seg, messageTypeButtons),searchPanel, card_list)
                    {
                        Padding = new Thickness(4,4,4,2),
                        Spacing = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };

                var fabButton = new CalrarelImage(Device.OnPlatform<string>("_ic_float_add", "_ic_float_add", "_ic_float_add"))
				{
					Aspect = Aspect.AspectFit
				};
				var fabTapGesture = new TapGestureRecognizer();
				fabButton.GestureRecognizers.Add(fabTapGesture);
				fabTapGesture.Tapped += AddMessageButton_Tapped;
  
				var rootLayout = new AbsoluteLayout
				{
					HorizontalOptions=LayoutOptions.FillAndExpand,
					VerticalOptions=LayoutOptions.FillAndExpand
				};
				// Bounds 0,0,1,1 with all flags proportional make the content fill the whole
				// layout.
				AbsoluteLayout.SetLayoutFlags (content, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds (content, new Rectangle (0, 0, 1, 1));

				AbsoluteLayout.SetLayoutFlags (fabButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
				// The button is placed at 95% across and 95% down, and -1 means its own size. It
				// is added after the content so it draws on top.
				AbsoluteLayout.SetLayoutBounds (fabButton, new Rectangle (0.95, 0.95, -1, -1));
				rootLayout.Children.Add (content);
				rootLayout.Children.Add (fabButton);
				Content = rootLayout;
			} catch (Exception ex) {  
				ProcessExceptionMessage ("MessageListPage", "Initialize", ex);
			}
		}
		
		void AddMessageButton_Tapped (object sender, EventArgs e)
		{
			Method_AddMessage ();
		}
		public async void Evnt_MsgSearch_Tapped(object sender, EventArgs e)
		{
			try {
				if (!ViewModel.IsBusy) {
					ViewModel.IsBusy = true;
					// Both dates are required and From must not be later than To. Equal dates are
					// accepted.
					if (ViewModel.FROM_DATE == null || ViewModel.TO_DATE == null || ViewModel.FROM_DATE > ViewModel.TO_DATE) {
						await DisplayAlert ("Alert!", "Please enter valid date.", "Ok");
						ViewModel.IsBusy = false;
						return;
					}

                    await ViewModel.FetchMessageList();
					ViewModel.IsBusy = false;
				}
			} catch (Exception ex) {
				ViewModel.IsBusy = false;
				ProcessExceptionMessage ("MessageListPage", "Evnt_MsgSearch_Tapped", ex);
			}
		}
		public async void btnInboxOutbox_Clicked(object sender, EventArgs e)
		{
			try {
				// The filter is cleared before the same-span check, so tapping the active button
				// still resets the dates and hides the panel.
				ViewModel.TO_DATE = null;
				ViewModel.FROM_DATE = null;
				ViewModel.IS_FILTER_ENABLE = false;
				var btn = sender as Button;

				// These buttons guard with IsLoading, not with the IsBusy flag the segment handler
				// uses.
				if (!ViewModel.IsLoading)
				{
                    // CommandParameter holds a boxed int (0, 1 or 2), so the unboxing cast to int
                    // holds.
                    if (ViewModel.MESSAGE_SPAN == (int)btn.CommandParameter)
                        return;
					ViewModel.MESSAGE_SPAN = (int)btn.CommandParameter;//for message type=0 inbox, for type=1 outbox		

					ViewModel.IsLoading = true;				
					await ViewModel.FetchMessageList();
					ViewModel.IsLoading = false;
				}
				
			} catch (Exception ex) {
				ViewModel.IsLoading = false;
				ProcessExceptionMessage ("MessageListPage", "btnInboxoOutbox_Clicked", ex);
			}
		}
		public async Task LoadMessage()
		{
			try
			{
				if (await CheckInternet ()) {

					if (await SignOutIfSessionExpired ()) {
						return;
					}

					// This skips the fetch while another load is running.
					if (ViewModel.IsProcessing) {
						return;
					}
					ViewModel.IsProcessing = true;
					ViewModel.IsBusy = true;

					TResult Response = await ViewModel.FetchMessageList ();
					if (Response.Code.Equals((int)ServiceResponseCode.SUCCESS)) {
						
					}
					else {
						await ProcessErrorCode(Response);
					}
					// The flags are reset after success and after an error code. The catch resets
					// them too, so a throw does not block later loads.
					ViewModel.IsBusy = false;
					ViewModel.IsProcessing = false;
				}
			}
			catch (Exception ex)
			{
				ViewModel.IsBusy = false;
				ViewModel.IsProcessing = false;
				ProcessExceptionMessage ("MessageListPage", "LoadMessage", ex);
			}
		}
        #region ListView Events
		public async void Evnt_MessageList_ItemTapped(object sender,ItemTappedEventArgs e)
		{
			try{
				if(await CheckInternet())
				{
					if(await SignOutIfSessionExpired())
					{
						return;
					}
					// Taps are ignored while a list load (IsProcessing) or another tap (IsBusy) is
					// in progress.
					if(ViewModel.IsProcessing){
						return;
					}
					if(ViewModel.IsBusy)
						return;

					ViewModel.IsBusy = true;
					(sender as ListView).SelectedItem = null;
					// A null item makes the IS_READ access below throw. The catch then clears
					// IsBusy.
					ViewModel.SelectedMessage=(MessageItem)e.Item;

					// Only unread inbox messages are acknowledged. If acknowledgement fails, the
					// message stays unread and navigation still goes ahead.
					if(!ViewModel.SelectedMessage.IS_READ && ViewModel.SelectedMessage.MESSAGE_TYPE == (int)EnumMessageType.InboxMessage){
						bool IsSucess =	await ViewModel.UpdateMessageAcknowledgement ();
					    if(IsSucess)
					    {  							
							((MessageItem)e.Item).IS_READ=true;
							// The global unread count is lowered once, only after the server call
							// succeeds.
							Settings.Current.UNREAD_MESSAGE_COUNT--;
						    ViewModel.SelectedMessage.IS_READ=true;
					    }
					}
					// Drafts open in the compose page with their id and type for editing. A new
					// message passes 0,0 instead.
					if (ViewModel.SelectedMessage.MESSAGE_TYPE == (int)EnumMessageType.DraftMessage) {
						MessageSentPage page = new MessageSentPage (ViewModel.SelectedMessage.MESSAGE_ID, ViewModel.SelectedMessage.MESSAGE_TYPE);
						await Navigation.PushAsync (page);
					} else {
						MessageDetailsPage page = new MessageDetailsPage(ViewModel.SelectedMessage.MESSAGE_TYPE);
						// The details page shares this ViewModel, so it reads SelectedMessage from
						// it.
						page.BindingContext = ViewModel;
						var navigationStack = this.Navigation.NavigationStack;
						// This prevents pushing a second MessageDetailsPage when one is already on
						// top.
						if (navigationStack[navigationStack.Count - 1].GetType () != typeof(MessageDetailsPage))
							await Navigation.PushAsync (page);
					}
				    ViewModel.IsBusy = false;
				}
			}
            catch(Exception ex)
			{
				ViewModel.IsBusy = false;
				ProcessExceptionMessage ("MessageListPage", "lstContent_ItemTapped", ex);
			}
		}
		public async void Method_AddMessage ()
		{
			try {
				if (await CheckInternet()) {
					if(await SignOutIfSessionExpired())
					{
						return;
					}
					if(ViewModel.IsBusy)
						return;

					ViewModel.IsBusy = true;
					// The arguments 0,0 open the compose page for a new message rather than a
					// draft.
					MessageSentPage page = new MessageSentPage(0,0);
					await Navigation.PushAsync (page);
					ViewModel.IsBusy = false;
				}
			} catch (Exception ex) {
				ViewModel.IsBusy = false;
				ProcessExceptionMessage ("MessageListPage", "Method_SendMessage", ex);
			}
		}
		public void Method_FilterMessage()
		{
			try
			{
				// The dates are cleared both when the panel opens and when it closes.
				ViewModel.IS_FILTER_ENABLE = !ViewModel.IS_FILTER_ENABLE;
				ViewModel.TO_DATE = null;
				ViewModel.FROM_DATE = null;
			}
			catch(Exception ex)
			{
				ProcessExceptionMessage ("MessageListPage","Method_FilterMessage",ex);
			}
		}
		/// <summary>
		/// Unlike the button handler, this one checks connectivity and has no same-span check, so
		/// every call fetches again.
		/// </summary>
		async void MessageTypeSegment_OnSegmentClick(object s,int SelectedIndex)
		{
			try{

                if (await CheckInternet())
                {


                    if (await SignOutIfSessionExpired())
                    {
                        return;
                    }

                    if (ViewModel.IsBusy)
                        return;

                    ViewModel.IsBusy = true;
                    ViewModel.TO_DATE = null;
                    ViewModel.FROM_DATE = null;
                    ViewModel.IS_FILTER_ENABLE = false;
                    ViewModel.MESSAGE_SPAN = SelectedIndex;
                    await ViewModel.FetchMessageList();

                    ViewModel.IsBusy = false;
                }
			}
			catch(Exception ex)
			{
				ViewModel.IsBusy = false;
				ProcessExceptionMessage ("MessageListPage", "MessageTypeSegment_OnSegmentClick", ex);
			}
        }
        #endregion
	}
}
