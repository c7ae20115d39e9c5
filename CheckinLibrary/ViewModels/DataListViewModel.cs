/*
 * Holds a WPF list of golf clubs with a searchable view, plus a fixed set of four price schedules
 * built in code. The constructor first builds the schedules: one weekly schedule assembled from
 * seven per-day builders, and three flat-rate schedules. It then starts loading the active clubs
 * through the price service, and the callbacks fill Items and the filtered view later.
 * FilteredItems is the default collection view over Items, and its filter reads SearchText, so
 * typing only refreshes that view. SelectedItem controls whether EditCommand can run, while the
 * generated Delete and Save commands pass the chosen club to the price service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DataLibrary.CheckinTerminals.Enums;
using DataLibrary.CheckinTerminals.Models;
using DataLibrary.CheckinTerminals.Services;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrilaLia.Base.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Prism.Commands;
using MongoDB.Bson;
using BaseLibrary.Extensions;

namespace CheckinLibrary.ViewModels;

[ObservableObject]
public partial class DataListViewModel
{
    private readonly IDataService _dataService;
    /// <summary>
    /// The price service supplies the club list, handles persistence and creates every discount
    /// object in the weekly schedule, so it must be assigned before any per-day builder runs.
    /// </summary>
    private readonly GolfPriceService _priceService;
    /// <summary>
    /// Stays null until OnCompletedCallback runs; until then the collection-dependent members
    /// either check for null or run only after loading.
    /// </summary>
    private ObservableCollection<GolfClub> _items;
    private GolfClub _selectedItem;
    private string _searchText;
    /// <summary>
    /// A view over Items rather than a copy, so the filter hides clubs without removing them from
    /// Items.
    /// </summary>
    private ICollectionView _filteredItems;

    /// <summary>
    /// The toolkit generates a public PriceSchedules property with change notification from this
    /// field; writing the field directly, as the constructor does, raises no notification.
    /// </summary>
    [ObservableProperty]
    private List<PriceSchedule> _priceSchedules;

    /// <summary>
    /// OnCompletedCallback replaces the whole collection here, which is why it also rebuilds
    /// FilteredItems: a default view belongs to one collection instance and would keep showing the
    /// old one.
    /// </summary>
    public ObservableCollection<GolfClub> Items
    {
        get => _items;
        set => SetProperty(ref _items, value);
    }
    /// <summary>
    /// The order of steps matters: the services are stored first, the schedules are built next
    /// because the day builders call _priceService, the load starts after that, and the commands
    /// are created last.
    /// </summary>
    public DataListViewModel(IDataService dataService, GolfPriceService golfPriceService)
    {
        _dataService = dataService;
        _priceService = golfPriceService;

        // Assigns the backing field rather than the generated property, so nothing is notified
        // while the view model is still being constructed.
        _priceSchedules = [];

        // The day builders are instance methods, not static like the two schedule builders,
        // because each one calls _priceService for its discounts.
        var dailyScheduleMon                = InitializePriceScheduleMonday();
        var dailyScheduleTue                = InitializePriceScheduleTuesday();
        var dailyScheduleWednesDay          = InitializePriceScheduleWednesday();
        var dailyScheduleThu                = InitializePriceScheduleThursday();
        var dailyScheduleFri                = InitializePriceScheduleFriday();
        var dailyScheduleSat                = InitializePriceScheduleSaturday();
        var dailyScheduleSun                = InitializePriceScheduleSunday();
        // The seven day schedules are passed from Monday to Sunday, and InitializePriceSchedule
        // stores them in DailySchedules in that order.
        var priceScheduleGolfCourses        = InitializePriceSchedule
        (
            "Sommersaison 2025",
            dailyScheduleMon,
            dailyScheduleTue,
            dailyScheduleWednesDay,
            dailyScheduleThu,
            dailyScheduleFri,
            dailyScheduleSat,
            dailyScheduleSun
        );

        // Each flat-rate schedule gets the same price for every day and the whole day. For
        // example, 45.00m yields seven DailySchedule entries, each with one Alliance RoundPrice of
        // 45.00.
        var priceScheduleAllianceNord       = InitializePriceSchedulePrice("Golf-Allianz-Nord", 0.00m);
        var priceScheduleGolfHoch10         = InitializePriceSchedulePrice("GolfHoch10", 0.00m);
        var priceScheduleHarzUndHeide       = InitializePriceSchedulePrice("Golfverbund Harz und Heide", 45.00m);

        // The weekly schedule is added first, at index 0, followed by the three flat-rate
        // schedules in the order they were created.
        _priceSchedules.Add(priceScheduleGolfCourses);
        _priceSchedules.Add(priceScheduleAllianceNord);
        _priceSchedules.Add(priceScheduleGolfHoch10);
        _priceSchedules.Add(priceScheduleHarzUndHeide);

        // The club list arrives through the callbacks, not as a return value. Until
        // OnCompletedCallback (or, on failure, OnErrorCallback) runs, Items and FilteredItems stay
        // null, so search and create check for them.
        _priceService.GetAllActiveClubsAsync()
            .ExtendedAwait(OnCompletedCallback, OnErrorCallback);

        // CreateCommand has no can-execute check, so it is always enabled. EditCommand asks
        // CanExecuteEdit, and the SelectedItem setter tells it to ask again.
        CreateCommand = new DelegateCommand(ExecuteCreate);
        EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
    }

    /// <summary>
    /// Unlike ExecuteCreate, this builds a club with a freshly generated ObjectId string, a UTC
    /// creation time and a single price schedule. It passes the club to CreateClubAsync through the
    /// Await extension before returning it.
    /// </summary>
    private GolfClub CreateNewGolfclub(string name, int? dgvNr, PriceSchedule priceSchedule)
    {
        var club = new GolfClub
        {
            ID          = ObjectId.GenerateNewId().ToString(),
            Name        = name,
            DgvNr       = dgvNr,
            CreatedOn   = DateTime.UtcNow,
            PriceSchedules =  [ priceSchedule]
        };

        // Speichern in MongoDB
        _priceService.CreateClubAsync(club).Await();

        return club;
    }

    /// <summary>
    /// Static, so it depends only on its arguments. It wraps the seven day schedules in one
    /// PriceSchedule whose validity window is the same as the one set by
    /// InitializePriceSchedulePrice, so all four schedules cover the same period.
    /// </summary>
    private static PriceSchedule InitializePriceSchedule
    (
        string name,
        DailySchedule dailyScheduleMon,
        DailySchedule dailyScheduleTue,
        DailySchedule dailyScheduleWednesDay,
        DailySchedule dailyScheduleThu,
        DailySchedule dailyScheduleFri,
        DailySchedule dailyScheduleSat,
        DailySchedule dailyScheduleSun
    )
    {
        return new PriceSchedule
        {
            Name                    = name,
            ValidFrom               = new DateTime(2025, 04, 01),
            ValidTo                 = new DateTime(2025, 10, 31),
            DailySchedules          =
            [
                dailyScheduleMon,
                dailyScheduleTue,
                dailyScheduleWednesDay,
                dailyScheduleThu,
                dailyScheduleFri,
                dailyScheduleSat,
                dailyScheduleSun
            ]
        };
    }

    /// <summary>
    /// Builds the flat-rate form of a schedule: seven DailySchedule entries that differ only in
    /// DayOfWeek, each with one all-day slot and one Alliance price equal to the given price.
    /// </summary>
    private static PriceSchedule InitializePriceSchedulePrice
    (
        string name,
        decimal price
    )
    {
        return new PriceSchedule
        {
            Name                    = name,
            ValidFrom               = new DateTime(2025, 04, 01),
            ValidTo                 = new DateTime(2025, 10, 31),
            DailySchedules          =
            [
                new DailySchedule
                {
                    // The days run from Monday to Sunday, the same order used for the weekly
                    // schedule.
                    DayOfWeek   = DayOfWeek.Monday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            // A single slot from midnight to 23:59:59 means this schedule has no
                            // time-of-day split, unlike the weekly one, which splits at 17:00.
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    // Only the Alliance round type is priced here, with no GPS or
                                    // non-GPS variants, and no Discounts are set on these entries.
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Tuesday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            // Same slot as Monday; only the enclosing DayOfWeek differs.
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Wednesday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Thursday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            // Same slot as Monday; only the enclosing DayOfWeek differs.
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Friday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Saturday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                },
                new DailySchedule
                {
                    DayOfWeek   = DayOfWeek.Sunday,
                    TimeSlots   =
                    [
                        new TimeSlot
                        {
                            // Same slot as Monday; only the enclosing DayOfWeek differs.
                            StartTime                   = TimeSpan.Zero,
                            EndTime                     = new TimeSpan(23, 59, 59),
                            RoundPrices                 =
                            [
                                new RoundPrice
                                {
                                    RoundType           = RoundType.Alliance,
                                    Price               = price
                                }
                            ]
                        }
                    ]
                }
            ]

        };
    }

    /// <summary>
    /// Weekend pricing, identical to Saturday apart from the day passed to the youth and student
    /// discount. Before 17:00 GpsCompatible costs 50.00 and NonGpsCompatible 70.00; from 17:00 both
    /// cost 60.00. So the GPS price goes up in the evening while the non-GPS price goes down.
    /// </summary>
    private DailySchedule InitializePriceScheduleSunday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Sunday,
            TimeSlots = [
                new TimeSlot
                {
                    // The morning and evening slots meet at 16:59:59 and 17:00:00, as in every day
                    // builder.
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // As on every day, the GpsCompatible price gets
                            // CreateSeniorDiscount(9) and the NonGpsCompatible price gets
                            // CreateSeniorDiscount(18). Each RoundPrice gets the results of its
                            // own calls.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 50.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Sunday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 70.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Sunday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Evening GPS price: 60.00 compared with 50.00 before 17:00.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Sunday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Sunday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// Same prices as Sunday: 50.00 and 70.00 before 17:00, then 60.00 for both round types. Only
    /// the day passed to CreateYouthStudentDiscount differs.
    /// </summary>
    private DailySchedule InitializePriceScheduleSaturday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Saturday,
            TimeSlots = [
                new TimeSlot
                {
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // The day is passed to CreateYouthStudentDiscount, so that discount is
                            // built separately for each day rather than shared across the week.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 50.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Saturday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 70.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Saturday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Saturday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Saturday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// Weekday pricing, shared by Monday through Friday. GpsCompatible costs 40.00 all day, while
    /// NonGpsCompatible costs 60.00 before 17:00 and 40.00 afterwards. So after 17:00 both round
    /// types cost the same.
    /// </summary>
    private DailySchedule InitializePriceScheduleFriday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Friday,
            TimeSlots = [
                new TimeSlot
                {
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // The morning GPS price equals the evening one, so only the
                            // NonGpsCompatible price changes at 17:00.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Friday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Friday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Evening slot: both prices are 40.00, the lowest rate in the weekly
                            // schedule.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Friday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Friday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// Same prices as Friday, with Thursday passed to the youth and student discount.
    /// </summary>
    private DailySchedule InitializePriceScheduleThursday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Thursday,
            TimeSlots = [
                new TimeSlot
                {
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // 40.00 GPS and 60.00 non-GPS before 17:00, as on the other weekdays.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Thursday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Thursday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Thursday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Thursday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// Same prices as Friday, with Wednesday passed to the youth and student discount.
    /// </summary>
    private DailySchedule InitializePriceScheduleWednesday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Wednesday,
            TimeSlots = [
                new TimeSlot
                {
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Morning slot: 40.00 GPS and 60.00 non-GPS.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Wednesday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Wednesday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Wednesday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Wednesday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// Same prices as Friday, with Tuesday passed to the youth and student discount.
    /// </summary>
    private DailySchedule InitializePriceScheduleTuesday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Tuesday,
            TimeSlots = [
                new TimeSlot
                {
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Morning slot: 40.00 GPS and 60.00 non-GPS.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Tuesday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Tuesday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Tuesday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Tuesday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// First of the weekday builders and the model for the others. A club checking in at 17:30
    /// falls in the second slot and pays 40.00 for either round type; at 16:00 a non-GPS round
    /// costs 60.00.
    /// </summary>
    private DailySchedule InitializePriceScheduleMonday()
    {
        return new DailySchedule
        {
            DayOfWeek   = DayOfWeek.Monday,
            TimeSlots = [
                new TimeSlot
                {
                    // The first slot ends at 16:59:59. The next slot's start of 17:00:00 marks where
                    // the second price applies.
                    StartTime           = TimeSpan.Zero,
                    EndTime             = new TimeSpan(16, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Senior discount argument 9 for the GPS round, 18 for the non-GPS
                            // round below, the same pairing used on every day.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Monday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 60.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Monday)
                            ]
                        }
                    ]
                },
                new TimeSlot
                {
                    StartTime           = new TimeSpan(17, 00, 00),
                    EndTime             = new TimeSpan(23, 59, 59),
                    RoundPrices         = [
                        new RoundPrice
                        {
                            // Evening slot: both round types cost 40.00.
                            RoundType   = RoundType.GpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(9),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Monday)
                            ]
                        },
                        new RoundPrice
                        {
                            RoundType   = RoundType.NonGpsCompatible,
                            Price       = 40.00m,
                            Discounts   = [
                                _priceService.CreateSeniorDiscount(18),
                                _priceService.CreateYouthStudentDiscount(DayOfWeek.Monday)
                            ]
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// A failed load leaves an empty list, so the commands still work, and says why.
    /// </summary>
    private void OnErrorCallback(Exception exception)
    {
        // Reuses the success path with an empty list so Items and FilteredItems exist before the
        // modal message box blocks. Search and create then act on an empty collection instead of a
        // null one.
        OnCompletedCallback([]);
        MessageBox.Show(exception.Message);
    }

    /// <summary>
    /// Completes the load: copies the clubs into a new observable collection, then builds the view
    /// over it. This must happen in that order, because the view is taken from the collection that
    /// Items holds at that moment.
    /// </summary>
    private void OnCompletedCallback(List<GolfClub> clubs)
    {
        Items = new ObservableCollection<GolfClub>(clubs);
        // GetDefaultView returns the view WPF shares across all bindings to this collection
        // instance, so any control bound directly to Items also sees this filter.
        FilteredItems = CollectionViewSource.GetDefaultView(Items);
        // Setting Filter makes the view re-evaluate at once, so text typed into SearchText before
        // loading finished is already applied here.
        FilteredItems.Filter = FilterItems;
    }

    /// <summary>
    /// The selected club in the list; setting it is what enables or disables editing.
    /// </summary>
    public GolfClub SelectedItem
    {
        get => _selectedItem;
        set
        {
            SetProperty(ref _selectedItem, value);

            // Runs even when SetProperty finds the value unchanged, so Prism asks CanExecuteEdit
            // again on every assignment.
            EditCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Bound to the search box; FilterItems reads it for each item.
    /// </summary>
    public string SearchText
    {
        get => _searchText;
        set
        {
            SetProperty(ref _searchText, value);

            // Re-runs FilterItems over every item, so each keystroke re-filters the whole list.
            // Text typed before the load has completed is applied once the view exists.
            FilteredItems?.Refresh();
        }
    }

    /// <summary>
    /// Replaced wholesale by OnCompletedCallback; bindings follow through the change notification
    /// that SetProperty raises.
    /// </summary>
    public ICollectionView FilteredItems
    {
        get => _filteredItems;
        set => SetProperty(ref _filteredItems, value);
    }

    /// <summary>
    /// Both commands are assigned once in the constructor and never replaced, so bindings to them
    /// never need a change notification.
    /// </summary>
    public DelegateCommand CreateCommand { get; }
    public DelegateCommand EditCommand { get; }

    /// <summary>
    /// The toolkit generates an async DeleteCommand from this method, and the club arrives as the
    /// command parameter.
    /// </summary>
    [RelayCommand]
    private async Task Delete(GolfClub item)
    {
        if (item is not null)
        {
            // Removing the club first updates the list and the filtered view at once, before the
            // service call completes.
            Items.Remove(item);

            // Awaited inside the generated async command, so an exception from the service
            // surfaces through that command rather than here.
            await _priceService.Delete(item);
        }
    }

    /// <summary>
    /// Generates SaveCommand. A null parameter, for example when no row is bound, does nothing.
    /// </summary>
    [RelayCommand]
    private async Task Save(GolfClub item)
    {
        if (item is not null)
            await _priceService.Save(item);
    }

    /// <summary>
    /// The new club has no ID and an empty schedule list. It only appears in Items and is not
    /// stored until Save runs on it. Before the load has completed there is no list to add it to.
    /// </summary>
    private void ExecuteCreate()
    {
        // Placeholder values: the new club is named "Clubname" with DgvNr 1000. With SearchText
        // set to "abc", the filter hides it even though it is in Items; with "club" it stays
        // visible.
        var item = new GolfClub
        {
            DgvNr           = 1000,
            Name            = "Clubname",
            PriceSchedules  = []
        };
        
        Items?.Add(item);
    }

    private void ExecuteEdit()
    {
        if (SelectedItem is not null)
        {
        }
    }

    /// <summary>
    /// Prism calls this whenever RaiseCanExecuteChanged fires, and Edit is enabled only while a
    /// club is selected.
    /// </summary>
    private bool CanExecuteEdit()
    {
        return SelectedItem is not null;
    }

    /// <summary>
    /// The view calls this predicate for each item on every Refresh. A null or empty search shows
    /// everything; otherwise the name must contain the text, ignoring case, so "CLUB" matches
    /// "Clubname". Items that are not GolfClub objects are always hidden while a search is active.
    /// </summary>
    private bool FilterItems(object item)
    {
        if (string.IsNullOrEmpty(SearchText))
            return true;

        if (item is GolfClub club)
        {
            return club.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
        }

        return false;
    }

    public void UpdateFirstEntry()
    {
    }
}
