/*
 * Builds the data behind a help screen: a list of help topics, and the slide images and paragraphs
 * for one chosen topic. LoadItemsCommand rebuilds HelpMenuListSource from App.APPLICATION_MENU.
 * LoadHelpSlide fills Slides and SlideText for whatever name is in MenuName, so MenuName must hold
 * a topic name before that command runs. Both methods match topic names as exact strings, and
 * every name the list builder can add has a branch in the slide builder. The work in both methods
 * runs inside try blocks whose catch throws exceptions away.
 */
using ObveRia.Models.Local;
using OBVERIA.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObveRia.ViewModels.HelpViewModel
{
    /// <summary>
    /// Derives from BaseViewModel and passes null to its constructor. Every bindable property below
    /// stores its value through the inherited SetProperty, with this class's field passed by
    /// reference.
    /// </summary>
    public class HelpViewModel : BaseViewModel
    {
        /// <summary>
        /// Wraps one help paragraph so SlideText can be a collection of objects rather than bare
        /// strings. It declares no base type or change events of its own.
        /// </summary>
        public class HelpSlideText
        {
            /// <summary>
            /// Holds one paragraph of help text. It is set once, by the object initializers in
            /// ExecuteLoadHelpSlide, and this class never changes it afterwards.
            /// </summary>
            public string _HelpSlideText { set; get; }

        }

        /// <summary>
        /// Backing field for the topic list. The constructor creates it, and ExecuteLoadItemCommand
        /// then clears and refills that same instance rather than replacing it.
        /// </summary>
        private ObservableCollection<HelpMenu> _helpMenuList;
        /// <summary>
        /// Exposes the topic list. Its setter goes through SetProperty, but within this class it is
        /// assigned only once, in the constructor.
        /// </summary>
        public ObservableCollection<HelpMenu> HelpMenuListSource
        {
            get
            {
                return _helpMenuList;
            }
            set
            {
                SetProperty(ref _helpMenuList, value);
            }
        }

        /// <summary>
        /// Topic name read by ExecuteLoadHelpSlide. Nothing in this class writes it, so it is null
        /// until assigned from outside.
        /// </summary>
        private string _menuname;
        /// <summary>
        /// Must equal one of the branch strings in ExecuteLoadHelpSlide exactly, including case and
        /// spacing. Any other value, null included, leaves Slides and SlideText as they were.
        /// </summary>
        public string MenuName
        {
            get
            {
                return _menuname;
            }
            set
            {
                SetProperty(ref _menuname, value);
            }
        }

        /// <summary>
        /// Image slides for the current topic. The field is null until ExecuteLoadHelpSlide first
        /// matches a name; after that, each match replaces it with a freshly built collection.
        /// </summary>
        private ObservableCollection<HelpSlide> _slides;
        public ObservableCollection<HelpSlide> Slides
        {
            get
            {
                return _slides;
            }
            set
            {
                SetProperty(ref _slides, value);
            }
        }

        /// <summary>
        /// Paragraphs for the current topic, filled separately from Slides. The two counts differ
        /// for 15 of the 20 topics. For example, Supervisor Dashboard has two slides and four
        /// paragraphs.
        /// </summary>
        private ObservableCollection<HelpSlideText> _helpslidetext;
        public ObservableCollection<HelpSlideText> SlideText
        {
            get
            {
                return _helpslidetext;
            }
            set
            {
                SetProperty(ref _helpslidetext, value);
            }
        }

        /// <summary>
        /// Command that rebuilds the topic list. Both command properties have public setters, but
        /// this class assigns them only in the constructor.
        /// </summary>
        public Xamarin.Forms.Command LoadItemsCommand { get; set; }
        /// <summary>
        /// Command that loads the slides and paragraphs for MenuName. Because the method reads
        /// MenuName when it starts, the name has to be in place before this executes.
        /// </summary>
        public Xamarin.Forms.Command LoadHelpSlide { get; set; }

        /// <summary>
        /// Creates only HelpMenuListSource. Slides, SlideText and MenuName stay null until
        /// something assigns them.
        /// </summary>
        public HelpViewModel() : base(null)
        {
            // Must exist before LoadItemsCommand runs, because ExecuteLoadItemCommand calls Clear
            // on it without checking for null.
            HelpMenuListSource = new ObservableCollection<HelpMenu>();

            // Each command wraps its method in an async lambda, which Command runs as a
            // fire-and-forget delegate, so callers cannot await completion. The methods' own try
            // blocks are what keep exceptions from escaping the command.
            LoadItemsCommand = new Xamarin.Forms.Command(async () => await ExecuteLoadItemCommand());
            LoadHelpSlide = new Xamarin.Forms.Command(async () => await ExecuteLoadHelpSlide());
        }

        /// <summary>
        /// Rebuilds the topic list in place. It clears the collection, adds Profile and User
        /// Dashboard, then walks App.APPLICATION_MENU in its own order and adds a topic for each
        /// entry whose MenuName equals one of 18 recognized names. Other names are skipped, and a
        /// recognized name that appears twice yields two topics. Example: a menu of Leave Request,
        /// Settings, Announcement gives Profile, User Dashboard, Leave Request, Announcement. The
        /// method contains no await, so it runs to completion synchronously when the command fires.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {
            try
            {
                // Clearing first stops repeated runs from appending a second copy of every topic.
                HelpMenuListSource.Clear();

                // If this reference is null, the foreach below throws, the catch swallows the
                // exception, and the list is left holding only Profile and User Dashboard.
                List<ApplicationMenu> applicationMenu = App.APPLICATION_MENU;

                // These two topics do not depend on the menu's contents. They are added on every
                // run, ahead of all menu-derived topics.
                HelpMenuListSource.Add(new HelpMenu("Profile"));
                HelpMenuListSource.Add(new HelpMenu("User Dashboard"));

                foreach (ApplicationMenu item in applicationMenu)
                {
                    // String == compares ordinally and case-sensitively, so "leave request" or a
                    // trailing space would not match and the entry would be dropped. Each branch
                    // adds a HelpMenu built from the same literal it tested, and those literals
                    // must stay identical to the branch strings in ExecuteLoadHelpSlide.
                    if (item.MenuName == "Supervisor Dashboard")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Supervisor Dashboard"));
                    }
                    else if (item.MenuName == "Mobile CheckIn/Out")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Mobile CheckIn/Out"));
                    }
                    else if (item.MenuName == "Attendance Request")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Attendance Request"));
                    }
                    else if (item.MenuName == "Attendance Approve")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Attendance Approve"));
                    }
                    else if (item.MenuName == "Leave Request")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Leave Request"));
                    }
                    else if (item.MenuName == "Leave Approve")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Leave Approve"));
                    }
                    else if (item.MenuName == "OT Request")
                    {
                        HelpMenuListSource.Add(new HelpMenu("OT Request"));
                    }
                    else if (item.MenuName == "OT Approve")
                    {
                        HelpMenuListSource.Add(new HelpMenu("OT Approve"));
                    }
                    else if (item.MenuName == "DutySwap Request")
                    {
                        HelpMenuListSource.Add(new HelpMenu("DutySwap Request"));
                    }
                    else if (item.MenuName == "DutySwap Approve")
                    {
                        HelpMenuListSource.Add(new HelpMenu("DutySwap Approve"));
                    }
                    else if (item.MenuName == "DutySwapped List")
                    {
                        HelpMenuListSource.Add(new HelpMenu("DutySwapped List"));
                    }
                    else if (item.MenuName == "Attendance Calendar")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Attendance Calendar"));
                    }
                    else if (item.MenuName == "Tasks Assign")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Tasks Assign"));
                    }
                    else if (item.MenuName == "Tasks Report")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Tasks Report"));
                    }
                    else if (item.MenuName == "Announcement")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Announcement"));
                    }
                    else if (item.MenuName == "Change Password")
                    {
                        HelpMenuListSource.Add(new HelpMenu("Change Password"));
                    }
                    else if (item.MenuName == "People Directory")
                    {
                        HelpMenuListSource.Add(new HelpMenu("People Directory"));
                    }
                    else if (item.MenuName == "Duty Roster")
                    {
                        // Duty Roster is the last recognized name. Adding a topic needs a branch
                        // here and a matching branch in ExecuteLoadHelpSlide; without the second,
                        // selecting that topic would leave the previous slides and paragraphs
                        // showing.
                        HelpMenuListSource.Add(new HelpMenu("Duty Roster"));
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks content by comparing a snapshot of MenuName against 20 topic strings in an if/else
        /// chain. The first match assigns brand-new Slides and SlideText collections. Each slide
        /// gets a .png file name, a caption and the shared height computed below. When nothing
        /// matches, nothing is assigned. Like the list builder, it never awaits and finishes
        /// synchronously.
        /// </summary>
        async Task ExecuteLoadHelpSlide()
        {
           // Reads MenuName once, so every comparison in the chain tests the same value even if
           // the property changes while the method runs.
           string _menuName = MenuName;
            // Height shared by every slide: screen height divided by 1.7, minus 80. Example: a
            // screen height of 1020 gives 600 - 80 = 520, and any height below 136 gives a
            // negative value. This line sits outside the try block, so an exception here is not
            // swallowed by its catch.
            double _imageHeight = (App._SCREEN_HEIGHT / 1.7) - 80;
            
            // Any exception inside the chain is discarded. If one occurs after Slides is assigned
            // but before SlideText is, the new topic's slides end up alongside the previous
            // topic's paragraphs.
            try
            {
                // Profile branch: one slide and one paragraph.
                if (_menuName == "Profile") 
                {
                    // Each branch builds a new collection and assigns it through the setter
                    // instead of clearing the existing one, so the previous collection object is
                    // replaced, not mutated.
                    Slides = new ObservableCollection<HelpSlide>
                    {
                        new HelpSlide("ScS_Employee_Profile_1.png", "Approved Lists",_imageHeight)
                    };

                    // The paragraph collection for the same topic. In every branch it is assigned
                    // after Slides, which is what makes the partial-update case above possible.
                    SlideText = new ObservableCollection<HelpSlideText>()
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Employee Profile တွင် မိမိ၏ ကိုယ်ရေးအချက်အလက် များကို ကြည့်ရှု့စစ်ဆေးနိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "User Dashboard")
                {
                    // User Dashboard: one slide and one paragraph. The slide uses the same image
                    // file name as the Profile branch, with a different caption.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Employee_Profile_1.png", "Employee Dashboard", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Employee Dashboard မှ Menu တစ်ခုချင်းဆီကိုနှိပ်၍ မိမိ၏ Attendance, Absent, Leave, Late, Early Out, Off Day, Overtime များကို Detail စစ်ဆေးနိုင်ပါသည်။"
                        },
                    };

                }
                else if (_menuName == "Supervisor Dashboard")
                {
                    // Supervisor Dashboard: two slides, daily first and monthly second, against
                    // the four paragraphs that follow.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Supervisor_Daily_1.png", "Daily Dashboard", _imageHeight),
                        new HelpSlide("ScS_Supervisor_Monthly_1.png", "Monthly Dashboard", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Monthly Dashboard တွင် လတစ်လချင်းဆီအတွက် ၀န်ထမ်းများ၏ Attendance, Leave, Overtime Counts များကို Graphical View ဖြင့်ကြည့်ရှုနိုင်ပါသည်။"
                        },
  
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Daily Dashboard တွင် တစ်နေ့ချင်းဆီအတွက် ၀န်ထမ်းများ၏ Attendance, Late, EarlyOut Counts များကို Graphical View ဖြင့်ကြည့်ရှုနိုင်ပါသည်။"
                        },
   
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Graphical View တစ်ခုချင်းဆီကို နှိပ်၍လည်း detail ၀င်ကြည့်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Date ကိုရွေး၍လည်း filter လုပ်နိုင်ပါသည်။"
                        },
                    };

                }
                else if (_menuName == "Mobile CheckIn/Out") 
                {
                    // Mobile CheckIn/Out: one slide and four paragraphs. The matched string
                    // contains a slash, while the caption spells the name differently, so only the
                    // tested string must match the topic list.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Mobile_CheckInOut_Log_1.png", "Mobile Check In/Out", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Mobile CheckIn/Out သည် ObveRia Cloud Software မှ GPS Pre-Defined Location မှ Attendance တင်ရသော Feature တစ်ခုဖြစ်ပါသည်။ "
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Select Shift တွင် မိမိအလုပ်ဆင်းမည့် Shift Assign ကိုရွေးချယ်ပေးရပါမည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ရုံးအ၀င်အတွက် In Button ၊ ရုံးဆင်းချိန်အတွက် Out Button ကိုနှိပ်ပြီး Check-In/Out လုပ်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Date ကိုရွေး၍လည်း တစ်ရက်ချင်းဆီအတွက် Check-In/Out Log များကိုစစ်ဆေးနိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Attendance Request") {

                    // Attendance Request: a list slide and a form slide, followed by three
                    // paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_AttendanceRequestList_1.png", "Attendance Request List", _imageHeight),
                        new HelpSlide("ScS_AttendanceRequestDetail_1.png", "Attendance Request Form", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Request ဆိုသည်မှာ သတ်မှတ်ထားသော zone အပြင်သို့သွားရောက်ရသူများအတွက် Request တင်ရသည့် Feature တစ်ခုဖြစ်ပါသည်။ "
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Request Form တွင် Attendance Date, Attendance Type, Attendance Request Reason တို့ကို ရွေးချယ်ရေးသားပြီး Send Button ကိုနှိပ်ကာ မိမိ၏ Attendance အား Approver များထံ Request ပေးပို့နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "မိမိတင်ထားသော Attendance Request များကို Final Approver က Approve (သို့) Reject မပြုလုပ်ခင်အချိန်ထိ ပြင်နိုင် ဖျတ်နိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Attendance Approve") 
                {
                    // Attendance Approve: one slide and two paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_AttendanceApproveList_1.png", "Attendance Approve List", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Request List တစ်ခုချင်းစီကို ဘယ်ဖက်သို့ swipe ဆွဲ၍သော်လည်းကောင်း Attendance Request List ကို ဖိနှိပ်ကာ multiple selection လုပ်၍သော်လည်းကောင်း  Approve (သို့) Reject လုပ်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Approve Detail Form သို့၀င်၍လည်း Approve (သို့) Reject လုပ်နိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Leave Request") 
                {
                    // Leave Request: two slides and three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_LeaveRequestList__1.png", "Leave Request Lists", _imageHeight),
                        new HelpSlide("ScS_LeaveRequestDetail_1.png", "Leave Request Form", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Leave Request Form တွင် မိမိခံစားခွင့်ရရှိသောခွင့်အမျိူးအစားများနှင့်အတူ ခွင့်လက်ကျန်ကိုပါ ဖော်ပြပေးပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ထိုမှ မိမိယူလိုသောခွင့်နှင့် ခွင့်အမျိုးအစားကိုရွေးချယ်ကာ မိမိခွင့်တင်ရသည့်အကြောင်းအရာကို ရေးသား၍ Send Button ကိုနှိပ်ကာ ခွင့်တင်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "မိမိတင်ထားသော Leave Request များကို Final Approver က Approve (သို့) Reject မပြုလုပ်ခင်အချိန်ထိ ပြင်နိုင် ဖျတ်နိုင်ပါသည်။ Approved လုပ်ပြီးသော်လည်း မိမိယူထားသောခွင့်ရက်သည် ယခုရက် (သို့) ယခုရက်မရောက်သေးပါက ထိုခွင့်ရက်ကိုလည်းပြန်ဖျတ်နိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Leave Approve") 
                {
                    // Leave Approve: one slide and three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_LeaveApproveList_1.png", "Leave Approve Lists", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Leave Request List တစ်ခုချင်းစီကို ဘယ်ဖက်သို့ swipe ဆွဲ၍သော်လည်းကောင်း Leave Request List ကို ဖိနှိပ်ကာ multiple selection လုပ်၍သော်လည်းကောင်း Approve (သို့) Reject ပြုလုပ်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ဆက်တိုက်တင်ထားသော Leave များကို tap ပြီး Detail Leave Request Lists များကို ကြည့်ရှု့နိုင်ပါသည်။ ထိုမှတစ်ဆင့် swipe (သို့) multiple selection လုပ်၍ Approve (သို့) Reject ပြုလုပ်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Leave Approve Detail Form သို့၀င်၍လည်း Approve (သို့) Reject လုပ်နိုင်ပါသည်။"
                        },
                    };

                }
                else if (_menuName == "OT Request") 
                {
                    // OT Request is matched by its short name, while the captions spell out
                    // Overtime. It has two slides and three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_OvertimeRequestList_1.png", "Overtime Request Lists", _imageHeight),
                        new HelpSlide("ScS_OvertimeRequestDetail_1.png", "Overtime Request Form", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "OT Request Form တွင် Date, Time and Reson တို့ ကိုပြည့်စုံစွာဖြည့်သွင်း၍ Send Button ကိုနှိပ်ကာ OT Request ပြုလုပ်နိုင်ပါသည်။ "
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Request လုပ်ထားသော Pending Request ကို ဘယ်ဘက်သို့ Slide ဆွဲ၍ OT CheckIn/Out ပြုလုပ်နိုင်ပါတယ်။ "
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "မိမိတင်ထားသော Attendance Request များကို Final Approver က Approve (သို့) Reject မပြုလုပ်ခင်အချိန်ထိ ပြင်နိုင် ဖျတ်နိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "OT Approve") 
                {
                    // OT Approve: one slide and two paragraphs, again matched by the short name.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_OvertimeApproveList_1.png", "Overtime Approve Lists", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Overtime Request List တစ်ခုချင်းစီကို ဘယ်ဖက်သို့ swipe ဆွဲ၍သော်လည်းကောင်း Overtime Request List ကို ဖိနှိပ်ကာ multiple selection လုပ်၍သော်လည်းကောင်း  Approve (သို့) Reject လုပ်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Overtime Approve Detail Form သို့၀င်၍လည်း  Approve (သို့) Reject လုပ်နိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "DutySwap Request") 
                {
                    // DutySwap Request: two slides and two paragraphs. The second paragraph
                    // literal contains a \t escape, which puts a tab character into the displayed
                    // string.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_DutySwap_Request.png", "DutySwap Request", _imageHeight),
                        new HelpSlide("ScS_DutySwap_Request_Detail.png", "DutySwap Request Detail", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Duty Swap Request တွင်  မိမိ နှင့် အလုပ်အချိန်အဆိုင်း လှဲလှယ်လိုသော လူကိုရွေးပြီး လဲလှယ်လိုသည့်အဆိုင်းရွေးချယ်၍ လှဲလှယ်ရသည့်အကြောင်းအရာရေးသားပြီး request တင်နိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Duty Swap Request Menu ကိုနှိပ်ပါက မိမိတင်ထားသော request\tကို update နှင့် delete ပြုလုပ်နိုင်ပါသည်",
                        },
                    };
                }
                else if (_menuName == "DutySwap Approve") 
                {
                    // DutySwap Approve: two slides and two paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_DutySwap_Approve.png", "DutySwap Approve", _imageHeight),
                        new HelpSlide("ScS_DutySwap_Approve_Detail.png", "DutySwap Approve Detail", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Duty Swap Approve Menu ကိုနှိပ်ပါက မိမိ နှင့် အလုပ်အချိန်အဆိုင်း လှဲလှယ်ရန်တောင်းဆိုထားသော လူစာရင်းများ ကျလာမည်ဖြစ်သည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Duty Swap Approve Detail တွင် မိမိ လှဲလှယ်ပေးလိုပါက Approve (သို့) ပယ်ချလိုပါက Reject ကိုနှိပ်ရပါမည်။"
                        },
                    };

                }
                else if (_menuName == "DutySwapped List") 
                {
                    // DutySwapped List: two slides and two paragraphs. The second paragraph also
                    // carries a \t escape.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_DutySwap_FinalApprove.png", "DutySwapped List", _imageHeight),
                        new HelpSlide("ScS_DutySwap_FinalApprove_Detail.png", "DutySwapped List Detail", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "DutySwapped List တွင် အလုပ်အချိန်အဆိုင်း လှဲလှယ်လိုသော လူစာရင်းများ ကျလာကမည်ဖြစ်သည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "DutySwapped List \tDetail သို့ရောက်ပါက အလုပ်အချိန်အဆိုင်း လှဲလှယ်ခွင့်ပြုလိုပါက Approve (သို့) ပယ်ချလိုပါက Reject ကိုနှိပ်ရပါမည်။"
                        },
                    };
                }
                else if (_menuName == "Attendance Calendar") 
                {
                    // Attendance Calendar: one slide and two paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Attendancec_Canlander_1.png", "Attendance Calendar", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Calendar တွင် မိမိ၏ Attendance များကို Calendar View ဖြင့်စစ်ဆေးနိုင်ပါသည်။ "
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Attendance Calendar ၏ Calendar View ရက်တစ်ရက်ချင်းဆီကိုထောက်ပြီး မိမိ၏ Attendance, Late, Early Out, Absent, Leave, Off Day အစရှိသည်တို့ကိုစစ်ဆေးနိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Tasks Assign") 
                {
                    // Tasks Assign: three slides and five paragraphs, the longest paragraph list
                    // in the chain.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_TaskSetup.png", "Task Setup-Assign", _imageHeight),
                        new HelpSlide("ScS_TaskList.png", "Tasks Assign Log List", _imageHeight),
                        new HelpSlide("ScS_TaskMap.png", "Tasks Assign Log Map", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Task Setup-Assign တွင် လိုအပ်သည်များကို ပြည့်စုံစွာဖြည့်သွင်း၍ Save Button ကိုနိပ်ကာ Taskတခု တင်နိင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "မိမိ assign ချခံထားရသော Task (သို့) ကိုယ်ပိုင်Task များကို assign ချထားသောနေ့တွင် ဘေးဖက်သို့ swipe ဆွဲပြီး CheckIn/Out ပြုလုပ်နိင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Assign ချခြင်းခံရသောဝန်ထမ်းသာလျှင် Edit Form တွင် Remark,Staus ကိုပြင်နိင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Map ကို နိပ်၍ CheckIn/Out လုပ်ခဲ့သောနေရာများကို ပြန်လည်ကြည့်ရှု့နိင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "မိမိကိုယ်ကို မိမိ assignချထားလျှင် အပြာရောင်ဖြင့်၊ မိမိ assignချခြင်းခံရလျှင် ခရမ်းရောင်ဖြင့်၊မိမိမှ assign ချလျှင် အစိမ်းရောင်ဖြင့်ဖော်ပြပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Tasks Report") 
                {
                    // Tasks Report: four slides but only three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_TaskReportEmpList.png", "Tasks Report Employee List", _imageHeight),
                        new HelpSlide("ScS_TaskReportList.png", "Tasks Report Log List", _imageHeight),
                        new HelpSlide("ScS_TaskReportMapList.png", "Tasks Report Log Map", _imageHeight),
                        new HelpSlide("ScS_TaskReportDetail.png", "Tasks Report Detail", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Task Report သည် ရွေးချယ်ထားသော နေ့တွင် Task ရှိသည့် ၀န်ထမ်းများကို ဖော်ပြပေးပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ထို၀န်ထမ်းများမှ တယောက်ကို နှိပ်ပါက ၀န်ထမ်း၏ Log List, Map ကို ဖော်ပြပေးပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Task Report Detail တွင် task အသေးစိတ်ကို ကြည့်နိင်ပါသည်"
                        },
                    };
                }
                else if (_menuName == "Announcement") 
                {
                    // Announcement: two slides and four paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Announcement_List_1.png", "Announcement List",_imageHeight),
                        new HelpSlide("ScS_Announcement_Detail_1.png", "Announcement Board", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Office Announcement များရှိသောအခါ ပထမဦးစွာ Application Notification တတ်လာမည်ဖြစ်ပြီး ထိုမှ Direct ဖွင့်ကြည့်နိုင်မည်ဖြစ်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "More Menu မှတစ်ဆင့် Announcement သို့ ၀င်၍လည်းကြည့်ရှုနိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Announcement Lists တွင် ရက်အလိုက် Announcement လုပ်ထားသော စာများကိုရွေးချယ်ကြည့်ရှုနိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Announcement Board တွင် Announcement လုပ်ထားသော စာများနှင့် Attachment များကို တွေ့ရပါမည်။"
                        },
                    };
                }
                else if (_menuName == "Change Password") 
                {
                    // Change Password: one slide and three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_Change_Password_1.png", "Change Password", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Current Password တွင် ယခုလက်ရှိအသုံးပြုနေသော Password ကိုထည့်ပေးရမည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "New Password တွင် အသစ်ပြောင်းလဲချင်သော Password ကို ရိုက်ပေးရပါမည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ထို့နောက် Save ကိုနှိပ်ရပါမည်။"
                        },
                    };
                }
                else if (_menuName == "People Directory") 
                {
                    // People Directory: four slides and three paragraphs.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_PeopleDirectory_List.png", "People Directory List", _imageHeight),
                        new HelpSlide("ScS_PeopleDirectory_Sorting.png", "People Directory Sorting", _imageHeight),
                        new HelpSlide("ScS_PeopleDirectory_Filter.png", "People Directory Filter", _imageHeight),
                        new HelpSlide("ScS_PeopleDirectory_Detail.png", "People Directory Detail", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "People Directory တွင် ဝန်ထမ်းများနှင့် လုပ်ဖော်ကိုင်ဖက်များ၏ အချက်အလက်များကို အလွယ်တကူရှာဖွေနိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ဝန်ထမ်းများနှင့် လုပ်ဖော်ကိုင်ဖက်များ၏ အချက်အလက်များကို Employee Code, Employee Name နဲ့ Department အလိုက် Ascending Descending စီ၍လည်း ကြည့်ရှုနိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ဝန်ထမ်းများနှင့် လုပ်ဖော်ကိုင်ဖက်များ၏ အချက်အလက်များကို Employee Name, Employee Number,Employee Code,NRC,Phone Number များနှင့် အလွယ်တကူရှာဖွေနိုင်သလို ဌာနတစ်ခုချင်း,ရာထူးတစ်ခုချင်းအလိုက်လည်း filter လုပ်၍ ရှာဖွေနိုင်ပါသည်။"
                        },
                    };
                }
                else if (_menuName == "Duty Roster")
                {
                    // Duty Roster, the last branch. A name that gets past this test matches
                    // nothing, so both collections keep their previous contents.
                    Slides = new ObservableCollection<HelpSlide> 
                    {
                        new HelpSlide("ScS_DutyRoster_MyRoster.png", "My Roster", _imageHeight),
                        new HelpSlide("ScS_DutyRoster_TeamRoster.png", "Team Roster", _imageHeight),
                    };

                    SlideText = new ObservableCollection<HelpSlideText>() 
                    {
                        new HelpSlideText()
                        {
                            _HelpSlideText = "Dusty Roster တွင် မိမိ၏ တစ်လစာ လုပ်ငန်းတာဝန်များနှင့် Shift များကို ကြည့် ရှုနိုင်ပါသည်။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "Dusty Roster တွင် ဝန်ထမ်းများနှင့် လုပ်ဖော်ကိုင်ဖက်များ၏ တစ်လစာ လုပ်ငန်းတာဝန်များနှင့် Shift များကို ကြည့် ရှုနိုင်ပါသည်။။"
                        },

                        new HelpSlideText()
                        {
                            _HelpSlideText = "ဝန်ထမ်းများနှင့် လုပ်ဖော်ကိုင်ဖက်များ၏ လုပ်ငန်းတာဝန်များနှင့် Shift များကို   Employee Name နှင့် အလွယ်တကူရှာဖွေနိုင် ကြည့်ရှုနိုင်ပါသည်။"
                        },
                    };
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
