/*
 * Code-behind for the /storybook demo page, drawn in EmptyLayout, which holds sample data, form
 * models and the handlers for the component examples. The selection handlers change the Selected
 * flags on the in-memory lists and then call StateHasChanged so the page redraws. SwitchColors
 * works the same way after stepping _currentTheme, which _class turns into a CSS class. The modal
 * methods build a ModalRequest, await the injected modal service and write the result to the
 * console. The banner methods pass a message and a BannerVariant to the banner service. All state
 * lives on the component instance, so it resets when the page is created again.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Evberel.Components.Client.StoryBook
{
    [Layout(typeof(EmptyLayout))]
    [Route("/storybook")]
    public partial class StoryBook : ComponentBase
    {
        [Inject] private IJSRuntime _jsRunTime { get; set; }
        /// <summary>
        /// Set by the framework's dependency injection when the component is created. The modal and
        /// banner methods below depend on them being set before any handler runs.
        /// </summary>
        [Inject] private IEvberelBannerService EvberelBannerService { get; set; }
        [Inject] private IEvberelModalService EvberelModalService { get; set; }

        /// <summary>
        /// Each model is created once per component instance, so values entered in the examples
        /// last across re-renders until the page is created again.
        /// </summary>
        private StoryBookClassExample _example = new StoryBookClassExample();
        private StoryBookSearchClassExample _searchExample = new StoryBookSearchClassExample();
        private StoryBookCheckboxClassExample _checkboxExample = new StoryBookCheckboxClassExample();

        /// <summary>
        /// Starts as an empty instance, so reading Id or DisplayText before anything is chosen
        /// gives 0 and null rather than failing.
        /// </summary>
        private MultiSelectOption _selectedOption { get; set; } = new MultiSelectOption();
        
        /// <summary>
        /// List for the single-choice example: OnItemSelect keeps at most one entry with Selected
        /// set. The Ids 1 to 5 are unique, and the lookup by Id depends on that.
        /// </summary>
        private List<FriendsAndFamilyControl> _friendsAndFamily = new List<FriendsAndFamilyControl>
        {
            new FriendsAndFamilyControl
            {
                Id = 1,
                Selected = false,
                DisplayName = "Oliver"
            },
            new FriendsAndFamilyControl
            {
                Id = 2,
                Selected = false,
                DisplayName = "Harper"
            },
            new FriendsAndFamilyControl
            {
                Id = 3,
                Selected = false,
                DisplayName = "Ivy"
            },
            new FriendsAndFamilyControl
            {
                Id = 4,
                Selected = false,
                DisplayName = "Sam"
            },
            new FriendsAndFamilyControl
            {
                Id = 5,
                Selected = false,
                DisplayName = "Really Long name person"
            }
        };
        
        /// <summary>
        /// Options for OnVariantSelect, which leaves exactly one entry selected after each call.
        /// All start unselected, so nothing is chosen before the first call.
        /// </summary>
        private List<VariantControl> _productVariants = new List<VariantControl>
        {
            new VariantControl
            {
                Id = 1,
                Name = "Adult",
                Description = "Adult 18+",
                Selected = false
            },
            new VariantControl
            {
                Id = 2,
                Name = "Child",
                Description = "Age up to 17",
                Selected = false
            },
            new VariantControl
            {
                Id = 3,
                Name = "Student",
                Description = "Age 12-24",
                Selected = false
            },
            new VariantControl
            {
                Id = 4,
                Name = "Senior",
                Description = "Adult 65+",
                Selected = false
            }
        };

        /// <summary>
        /// Plain palette name strings, enumerated in the order listed.
        /// </summary>
        private List<string> _palatte = new List<string>
        {
            "primary",
            "secondary",
            "tertiary"
        };

        /// <summary>
        /// Kept from highest to lowest and enumerated in that order.
        /// </summary>
        private List<int> _palatteColors = new List<int>
        {
            800,
            400,
            200,
            50,
            20
        };

        /// <summary>
        /// Ids 7 to 10 repeat the names of Ids 3 to 6, so entries with the same Name differ only by
        /// Id.
        /// </summary>
        private List<DropdownItemExample> _dropdownItems = new List<DropdownItemExample>
        {
            new DropdownItemExample
            {
                Id = 1,
                Name = "Alex Rowan (Me)"
            },
            new DropdownItemExample
            {
                Id = 2,
                Name = "Ben Rowan"
            },
            new DropdownItemExample
            {
                Id = 3,
                Name = "Cara Rowan"
            },
            new DropdownItemExample
            {
                Id = 4,
                Name = "Dana Holt"
            },
            new DropdownItemExample
            {
                Id = 5,
                Name = "Erin Marsh"
            },
            new DropdownItemExample
            {
                Id = 6,
                Name = "Finn Rowan"
            },
            new DropdownItemExample
            {
                Id = 7,
                Name = "Cara Rowan"
            },
            new DropdownItemExample
            {
                Id = 8,
                Name = "Dana Holt"
            },
            new DropdownItemExample
            {
                Id = 9,
                Name = "Erin Marsh"
            },
            new DropdownItemExample
            {
                Id = 10,
                Name = "Finn Rowan"
            }
        };

        /// <summary>
        /// Theme index that SwitchColors steps through 0, 1, 2 and back to 0. _class maps 1 and 2
        /// to modifier classes and 0 to no class.
        /// </summary>
        private byte _currentTheme = 0;

        /// <summary>
        /// Demo state read by the page built in StoryBook.Markup.razor.cs: the promo code field, the chosen
        /// radio card option and the selected item id.
        /// </summary>
        private string _promoCode;
        private string _selectedRadioItem;
        private int _selectedId;

        /// <summary>
        /// Cycles the theme: starting from 0, three calls give 1, 2 and then 0 again.
        /// StateHasChanged asks for a re-render so that the new _class value is applied.
        /// </summary>
        public void SwitchColors()
        {
            _currentTheme++;
            // A byte wraps only past 255, so this reset keeps the value inside the three cases
            // that _class handles.
            if (_currentTheme > 2)
            {
                _currentTheme = 0;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Worked out on each read, so it always follows _currentTheme. For 0 no case matches and
        /// the empty string is returned.
        /// </summary>
        private string _class
        {
            get
            {
                var _class = string.Empty;
                switch (_currentTheme)
                {
                    case 1:
                        _class = "story-book--example-1";
                        break;
                    case 2:
                        _class = "story-book--example-2";
                        break;
                }

                return _class;
            }
        }

        /// <summary>
        /// Opens InfoModal with a fixed title and text. The awaited result is not read, so how the
        /// modal was closed makes no difference here.
        /// </summary>
        private async void OpenInfoModal()
        {
            var request = new ModalRequest(typeof(InfoModal), false, false,
                new Dictionary<string, object>()
                {
                    { "Title", "Tempus vitae" },
                    {
                        "Content",
                        "Et quis amet enim id neque elit quis. Tempus vitae viverra neque lacus, accumsan, aliquam condimentum rhoncus. Elementum sapien at volutpat egestas libero non nullam in eget. Pellentesque at interdum tincidunt ut imperdiet. Cursus pulvinar tempus orci, suspendisse phasellus placerat ultrices augue fermentum. Id ante ipsum platea faucibus aliquet. Ac nam consectetur velit eu lectus."
                    }
                });
            await EvberelModalService.Open(request);
        }

        /// <summary>
        /// Same title and content as the info modal, but shown with ActionModal. When
        /// result.Cancelled is false the modal's Result is written to the console; otherwise "Modal
        /// Cancelled" is written.
        /// </summary>
        private async void OpenActionModal()
        {
            var request = new ModalRequest(typeof(ActionModal), false, false,
                new Dictionary<string, object>()
                {
                    { "Title", "Tempus vitae" },
                    {
                        "Content",
                        "Et quis amet enim id neque elit quis. Tempus vitae viverra neque lacus, accumsan, aliquam condimentum rhoncus. Elementum sapien at volutpat egestas libero non nullam in eget. Pellentesque at interdum tincidunt ut imperdiet. Cursus pulvinar tempus orci, suspendisse phasellus placerat ultrices augue fermentum. Id ante ipsum platea faucibus aliquet. Ac nam consectetur velit eu lectus."
                    }
                });

            var result = await EvberelModalService.Open(request);
            if (!result.Cancelled)
            {
                Console.WriteLine(result.Result);
            }
            else
            {
                Console.WriteLine("Modal Cancelled");
            }
        }

        private async void OpenRequiredModal()
        {
            // Passes true for both flags instead of false, and adds HideCancel to the parameters.
            // Unlike OpenActionModal, a cancelled result writes nothing.
            var request = new ModalRequest(typeof(ActionModal), true, true,
                new Dictionary<string, object>()
                {
                    { "HideCancel", true },
                    { "Title", "Tempus vitae" },
                    {
                        "Content",
                        "Et quis amet enim id neque elit quis. Tempus vitae viverra neque lacus, accumsan, aliquam condimentum rhoncus. Elementum sapien at volutpat egestas libero non nullam in eget. Pellentesque at interdum tincidunt ut imperdiet. Cursus pulvinar tempus orci, suspendisse phasellus placerat ultrices augue fermentum. Id ante ipsum platea faucibus aliquet. Ac nam consectetur velit eu lectus."
                    }
                });

            var result = await EvberelModalService.Open(request);
            if (!result.Cancelled)
            {
                Console.WriteLine(result.Result);
            }
        }

        /// <summary>
        /// Passes the message and variant to the banner service without awaiting anything.
        /// </summary>
        private async void OpenSuccessBanner()
        {
            EvberelBannerService.Open("You have successfully added a new guest!", BannerVariant.Success);
        }

        private async void OpenErrorBanner()
        {
            // BannerVariant.Error has no Description, so ToCssString lowercases its name to
            // "error". Danger and the other alarm variants reach that same value through their
            // Descriptions.
            EvberelBannerService.Open("Only one Season Pass allowed per person.", BannerVariant.Error);
        }

        /// <summary>
        /// Id and display text pair that holds the current value of the multi-select example.
        /// </summary>
        private class MultiSelectOption
        {
            public int Id { get; set; }
            public string DisplayText { get; set; }
        }

        /// <summary>
        /// Row type for _productVariants. Selected is the flag that OnVariantSelect rewrites on
        /// every entry.
        /// </summary>
        internal class VariantControl
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public bool Selected { get; set; }
            public int Id { get; set; }
        }

        /// <summary>
        /// Row type for _friendsAndFamily. Id is the key OnItemSelect matches on, and DisplayName
        /// can be long, as the fifth sample shows.
        /// </summary>
        internal class FriendsAndFamilyControl
        {
            public string DisplayName { get; set; }
            public bool Selected { get; set; }
            public int Id { get; set; }
        }

        /// <summary>
        /// Marks the entry with the given Id and clears every other one, so only one variant stays
        /// selected. For example, selecting 3 after 1 leaves only Id 3 true. Expects id to match an
        /// entry in the list.
        /// </summary>
        private void OnVariantSelect(int id)
        {
            var selectedVariant = _productVariants.FirstOrDefault(p => p.Id == id);
            selectedVariant.Selected = true;

            // ToList copies the list for ForEach, but the entries are the same objects, so their
            // flags change inside _productVariants.
            _productVariants.Where(p => p.Id != id)
                .ToList()
                .ForEach(p => { p.Selected = false; });

            StateHasChanged();
        }

        /// <summary>
        /// A true flag works like OnVariantSelect and clears all the others. A false flag clears
        /// only this entry, so unticking the one selected friend leaves none selected. Expects id
        /// to match an entry in the list.
        /// </summary>
        private void OnItemSelect(bool selected, int id)
        {
            if (selected)
            {
                var selectedItem = _friendsAndFamily.FirstOrDefault(p => p.Id == id);
                selectedItem.Selected = true;

                _friendsAndFamily.Where(p => p.Id != id)
                    .ToList()
                    .ForEach(p => { p.Selected = false; });
            }
            else
            {
                var selectedItem = _friendsAndFamily.FirstOrDefault(p => p.Id == id);
                selectedItem.Selected = false;
            }


            StateHasChanged();
        }

        /// <summary>
        /// Model for the form example; its DataAnnotations attributes decide validation. FirstName
        /// starts as "Pat", which has three characters, so it fails MinLength(5) until five or more
        /// are entered.
        /// </summary>
        internal class StoryBookClassExample
        {
            internal enum StoryBookGender
            {
                None,
                Male,
                Female
            }

            [Required] [MinLength(5, ErrorMessage = "First Name must be at least 5 characters long.")]
            public string FirstName { get; set; } = "Pat";

            public string Nickname { get; set; } = "Cool kid";

            public string LastName { get; set; }
            public string FavouriteColour { get; set; }

            /// <summary>
            /// Range is inclusive: 0 through 5 pass and 6 fails.
            /// </summary>
            [Range(0, 5)] public int AmountOfPeople { get; set; }

            /// <summary>
            /// Nullable so the field can start empty. Required then fails on null until a date is
            /// set.
            /// </summary>
            [Required] public DateTime? DateOfBirth { get; set; }

            /// <summary>
            /// Starts at None, the first member, so no gender is chosen at the start.
            /// </summary>
            public StoryBookGender Gender { get; set; } = StoryBookGender.None;

            [Required] public string Signature { get; set; }
        }

        /// <summary>
        /// Model for the search example. Required fails for a null SearchTerm, and by the
        /// attribute's default also for an empty or whitespace-only one.
        /// </summary>
        internal class StoryBookSearchClassExample
        {
            [Required]
            public string SearchTerm { get; set; }
        }
        /// <summary>
        /// The nullable flags start in three states across the examples: false, true, and null for
        /// Selected5 and Selected6, which have no initializer.
        /// </summary>
        internal class StoryBookCheckboxClassExample
        {
            public bool? Selected1 { get; set; } = false;

            public bool? Selected2 { get; set; } = false;

            public bool? Selected3 { get; set; } = true;

            public bool? Selected4 { get; set; } = true;

            public bool? Selected5 { get; set; }

            public bool? Selected6 { get; set; }

            public bool? Selected7 { get; set; } = true;
            public bool? Selected8 { get; set; } = false;
        }

        /// <summary>
        /// Id and Name pair for _dropdownItems. Only Id tells entries apart, because some names
        /// repeat.
        /// </summary>
        internal class DropdownItemExample
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
    }
}
