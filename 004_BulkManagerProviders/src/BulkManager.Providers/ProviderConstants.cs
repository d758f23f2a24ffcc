/*
 * Holds the constant identifiers, sort orders, icon classes, text keys, controller routes, filter
 * types and query operator tokens of the Bulk Manager providers. They are grouped by kind in
 * nested classes, then by section: content, media, member, member group and dictionary. Every
 * value is a compile-time const, so C# copies it into each assembly that reads it when that
 * assembly is built. A changed value reaches other assemblies only after they are rebuilt as well.
 */
namespace BulkManager.Providers
{
	/// <summary>
	/// The classes carry no instance members and serve only as nesting for the constants. Code
	/// reads them through the type path, e.g. ProviderConstants.QueryOperators.Is.
	/// </summary>
	public class ProviderConstants
	{
		/// <summary>
		/// Each query parameter carries an Id string in GUID format, a SortOrder and a
		/// DefaultSelected flag. The general parameters sort as Name 10, Location 20, PublishState
		/// 30, DocumentType 40, DocumentTemplate 45, OnlyRecycleBin 47, CreateDate 50, CreatedBy 60
		/// and UpdateDate 70. The 45 and 47 entries slot in between 40 and 50 without renumbering
		/// the rest. The classes are declared alphabetically, not in this order.
		/// </summary>
		public class QueryParameterProviders
		{
			public class CreatedByQueryParameter
			{
				/// <summary>
				/// Kept as a string because C# allows const only for primitive, string and enum
				/// types, not Guid, so it must be parsed wherever a Guid is needed.
				/// </summary>
				public const string Id = "97f2324f-f8ca-4bc2-bff5-0346f0e47998";
				public const int SortOrder = 60;
				/// <summary>
				/// DefaultSelected is true only for the Name, Location, DictionaryLocation,
				/// MediaLocation, MemberGroup and MemberGroupInUse parameters. Every other
				/// parameter here starts as false.
				/// </summary>
				public const bool DefaultSelected = false;
			}

			public class CreateDateQueryParameter
			{
				public const string Id = "e09e0ebf-778b-44c1-843d-76458490a626";
				public const int SortOrder = 50;
				public const bool DefaultSelected = false;
			}

			/// <summary>
			/// Section-specific parameters nest one level deeper and restart their SortOrder at 20,
			/// the same value the general Location parameter uses. Later ones in a section follow
			/// at 30 and 40.
			/// </summary>
			public class DictionaryItem
			{
				public class DictionaryLocationParameter
				{
					/// <summary>
					/// This Id and MemberStatusParameter's are written in uppercase hex, while the
					/// rest are lowercase. C# string equality is ordinal and case-sensitive, so the
					/// casing is part of the value.
					/// </summary>
					public const string Id = "AC43137F-EB72-497D-9DA0-51DC876E8CD5";
					public const int SortOrder = 20;
					public const bool DefaultSelected = true;
				}
			}

			public class DocumentTemplateQueryParameter
			{
				public const string Id = "1b4a8dc3-e47e-4733-8e2e-51af8bcd212a";
				public const int SortOrder = 45;
				public const bool DefaultSelected = false;
			}

			public class DocumentTypeQueryParameter
			{
				public const string Id = "169c64e3-5cc1-469d-b738-f194eae3ae98";
				public const int SortOrder = 40;
				public const bool DefaultSelected = false;
			}

			public class LocationQueryParameter
			{
				public const string Id = "5659d931-f5bd-4ff6-9010-909aa7579c7c";
				public const int SortOrder = 20;
				public const bool DefaultSelected = true;
			}

			/// <summary>
			/// Media location mirrors the general Location: order 20 and selected by default. Media
			/// type follows at 30.
			/// </summary>
			public class Media
			{
				public class MediaLocationQueryParameter
				{
					public const string Id = "0de6b0f8-34c0-4ebe-8a14-0f234252c4cf";
					public const int SortOrder = 20;
					public const bool DefaultSelected = true;
				}

				public class MediaTypeQueryParameter
				{
					public const string Id = "1f0c837f-200b-46d0-a07d-71fd71bc0150";
					public const int SortOrder = 30;
					public const bool DefaultSelected = false;
				}
			}

			/// <summary>
			/// Member parameters sort as group 20, then type 30 and status 40. Only the group
			/// parameter starts selected.
			/// </summary>
			public class Member
			{
				public class MemberGroupParameter
				{
					public const string Id = "ba5d7bd3-637f-4349-be42-59603f587914";
					public const int SortOrder = 20;
					public const bool DefaultSelected = true;
				}

				public class MemberTypeParameter
				{
					public const string Id = "7ad3c029-7cab-4480-a0c7-ff6b3b32231d";
					public const int SortOrder = 30;
					public const bool DefaultSelected = false;
				}

				public class MemberStatusParameter
				{
					public const string Id = "4F21701F-443D-4164-9EEA-02FF1C6EB031";
					public const int SortOrder = 40;
					public const bool DefaultSelected = false;
				}
			}

			/// <summary>
			/// Member groups have a single parameter, and it is selected by default.
			/// </summary>
			public class MemberGroup
			{
				public class MemberGroupInUseParameter
				{
					public const string Id = "fa025ed2-8b05-45b1-a05d-a4d9fbf69144";
					public const int SortOrder = 20;
					public const bool DefaultSelected = true;
				}
			}

			/// <summary>
			/// Name sorts first at 10 and is selected by default. Unlike its siblings, its
			/// identifier constant is named ContentId, so any code reading it must use that name.
			/// </summary>
			public class NameQueryParameter
			{
				public const string ContentId = "c1b1b7c8-4c85-49fa-8039-cc214e00316c";
				public const int SortOrder = 10;
				public const bool DefaultSelected = true;
			}

			/// <summary>
			/// Order 47 places it after DocumentTemplate at 45 and before CreateDate at 50.
			/// </summary>
			public class OnlyRecycleBinSearchQueryParameter
			{
				public const string Id = "716668dd-aefa-48e5-a6f6-01806300719c";
				public const int SortOrder = 47;
				public const bool DefaultSelected = false;
			}

			public class PublishStateQueryParameter
			{
				public const string Id = "958539af-3087-4a4e-b401-cbb1435f2bc1";
				public const int SortOrder = 30;
				public const bool DefaultSelected = false;
			}

			/// <summary>
			/// Order 70 is the highest among the general parameters, so it comes last.
			/// </summary>
			public class UpdateDateQueryParameter
			{
				public const string Id = "c03b1715-29ec-41ad-8010-b2912eb4a73e";
				public const int SortOrder = 70;
				public const bool DefaultSelected = false;
			}
		}

		/// <summary>
		/// Bulk actions, grouped by section. Each action has an Id of the form Section.Action, an
		/// icon class, NameKey and IntroKey text keys, the route name of its dialog API controller
		/// and a SortOrder.
		/// </summary>
		public class BulkActionProviders
		{
			/// <summary>
			/// One separator flag covers every action group; it is not set per action or per
			/// section.
			/// </summary>
			public const bool UseMenuSeparator = true;

			/// <summary>
			/// Content action orders are Publish 10, UnPublish 20, Copy 30, Move 40, AssignTemplate
			/// and ChangeDoctype both 50, Delete 80 and DeleteVersions 90. The two entries at 50
			/// are equal, so these values alone do not fix their relative position.
			/// </summary>
			public class Content
			{
				public class AssignTemplate
				{
					public const string Id = "Content.AssignTemplate";
					public const string Icon = "icon-newspaper-alt";
					public const string NameKey = "bulkManagerActionAssignTemplate_name";
					public const string IntroKey = "bulkManagerActionAssignTemplate_intro";
					public const string ControllerRoute = "BulkManagerContentAssignTemplateActionsDialogApi";
					public const int SortOrder = 50;
				}

				public class ChangeDoctype
				{
					public const string Id = "Content.ChangeDoctype";
					public const string Icon = "icon-axis-rotation-2";
					public const string NameKey = "bulkManagerActionChangeDoctype_name";
					public const string IntroKey = "bulkManagerActionChangeDoctype_intro";
					public const string ControllerRoute = "BulkManagerContentChangeDocTypeActionsDialogApi";
					public const int SortOrder = 50;
				}

				public class Copy
				{
					public const string Id = "Content.Copy";
					public const string Icon = "icon-documents";
					public const string NameKey = "bulkManagerActionCopy_name";
					public const string IntroKey = "bulkManagerActionCopy_intro";
					public const string ControllerRoute = "BulkManagerContenCopyActionsDialogApi";
					public const int SortOrder = 30;
				}

				/// <summary>
				/// The Delete name key is shared with the Dictionary, Media and Member delete
				/// actions. Only the intro key, Id and route set them apart.
				/// </summary>
				public class Delete
				{
					public const string Id = "Content.Delete";
					public const string Icon = "icon-delete";
					public const string NameKey = "bulkManagerActionDelete_name";
					/// <summary>
					/// Content and Media deletes use the _intro text, while Dictionary and Member
					/// deletes use _introWithoutPermanent.
					/// </summary>
					public const string IntroKey = "bulkManagerActionDelete_intro";
					public const string ControllerRoute = "BulkManagerContentDeleteActionsDialogApi";
					public const int SortOrder = 80;
				}

				public class DeleteVersions
				{
					public const string Id = "Content.DeleteVersions";
					public const string Icon = "icon-time";
					public const string NameKey = "bulkManagerActionDeleteVersions_name";
					public const string IntroKey = "bulkManagerActionDeleteVersions_intro";
					public const string ControllerRoute = "BulkManagerContentDeleteVersionsActionsDialogApi";
					public const int SortOrder = 90;
				}

				public class Move
				{
					public const string Id = "Content.Move";
					public const string Icon = "icon-enter";
					public const string NameKey = "bulkManagerActionMove_name";
					public const string IntroKey = "bulkManagerActionMove_intro";
					public const string ControllerRoute = "BulkManagerContentMoveActionsDialogApi";
					public const int SortOrder = 40;
				}


				public class Publish
				{
					public const string Id = "Content.Publish";
					public const string Icon = "icon-globe";
					public const string NameKey = "bulkManagerActionPublish_name";
					public const string IntroKey = "bulkManagerActionPublish_intro";
					public const string ControllerRoute = "BulkManagerContentPublishActionsDialogApi";
					public const int SortOrder = 10;
				}

				public class UnPublish
				{
					public const string Id = "Content.UnPublish";
					public const string Icon = "icon-remove";
					public const string NameKey = "bulkManagerActionUnPublish_name";
					public const string IntroKey = "bulkManagerActionUnPublish_intro";
					public const string ControllerRoute = "BulkManagerContentUnPublishActionsDialogApi";
					public const int SortOrder = 20;
				}
			}

			/// <summary>
			/// Dictionary orders Move at 10 before Delete at 20.
			/// </summary>
			public class Dictionary
			{
				public class Delete
				{
					public const string Id = "Dictionary.Delete";
					public const string Icon = "icon-delete";
					public const string NameKey = "bulkManagerActionDelete_name";
					public const string IntroKey = "bulkManagerActionDelete_introWithoutPermanent";
					public const string ControllerRoute = "BulkManagerDictionaryDeleteActionsDialogApi";
					public const int SortOrder = 20;
				}

				public class Move
				{
					public const string Id = "Dictionary.Move";
					public const string Icon = "icon-enter";
					public const string NameKey = "bulkManagerActionMove_name";
					public const string IntroKey = "bulkManagerActionMove_intro";
					public const string ControllerRoute = "BulkManagerDictionaryMoveActionsDialogApi";
					public const int SortOrder = 10;
				}
			}

			/// <summary>
			/// Media actions sort as Move 10, Copy 20 and Delete 80. Copy and Move reuse the icons
			/// and text keys of the content actions with the same names; only their Id and
			/// ControllerRoute differ.
			/// </summary>
			public class Media
			{
				public class Copy
				{
					public const string Id = "Media.Copy";
					public const string Icon = "icon-documents";
					public const string NameKey = "bulkManagerActionCopy_name";
					public const string IntroKey = "bulkManagerActionCopy_intro";
					public const string ControllerRoute = "BulkManagerMediaCopyActionsDialogApi";
					public const int SortOrder = 20;
				}

				/// <summary>
				/// SortOrder is declared before the keys here. The declaration order of constants
				/// has no effect on their values.
				/// </summary>
				public class Delete
				{
					public const string Id = "Media.Delete";
					public const string Icon = "icon-delete";
					public const int SortOrder = 80;
					public const string NameKey = "bulkManagerActionDelete_name";
					public const string IntroKey = "bulkManagerActionDelete_intro";
					public const string ControllerRoute = "BulkManagerMediaDeleteActionsDialogApi";
				}

				public class Move
				{
					public const string Id = "Media.Move";
					public const string Icon = "icon-enter";
					public const string NameKey = "bulkManagerActionMove_name";
					public const string IntroKey = "bulkManagerActionMove_intro";
					public const string ControllerRoute = "BulkManagerMediaMoveActionsDialogApi";
					public const int SortOrder = 10;
				}
			}

			/// <summary>
			/// Member action orders are AssignGroups 20, Approve 30, UnApprove 36, Lock 40, Unlock
			/// 50 and Delete 80.
			/// </summary>
			public class Member
			{
				public class Approve
				{
					public const string Id = "Member.Approve";
					public const string Icon = "icon-checkbox";
					public const string NameKey = "bulkManagerActionMemberApprove_name";
					public const string IntroKey = "bulkManagerActionMemberApprove_intro";
					public const string ControllerRoute = "BulkManagerMemberApproveActionsDialogApi";
					public const int SortOrder = 30;
				}

				public class AssignGroups
				{
					public const string Id = "Member.AssignGroups";
					public const string Icon = "icon-users";
					public const string NameKey = "bulkManagerActionMemberAssignGroup_name";
					public const string IntroKey = "bulkManagerActionMemberAssignGroup_description";
					public const string ControllerRoute = "BulkManagerAssignMemberGroupActionsDialogApi";
					public const int SortOrder = 20;
				}

				public class Delete
				{
					public const string Id = "Member.Delete";
					public const string Icon = "icon-delete";
					public const string NameKey = "bulkManagerActionDelete_name";
					public const string IntroKey = "bulkManagerActionDelete_introWithoutPermanent";
					public const string ControllerRoute = "BulkManagerMemberDeleteActionsDialogApi";
					public const int SortOrder = 80;
				}

				public class Lock
				{
					public const string Id = "Member.Lock";
					public const string Icon = "icon-lock";
					public const string NameKey = "bulkManagerActionMemberLock_name";
					public const string IntroKey = "bulkManagerActionMemberLock_intro";
					public const string ControllerRoute = "BulkManagerMemberLockActionsDialogApi";
					public const int SortOrder = 40;
				}

				public class UnApprove
				{
					public const string Id = "Member.UnApprove";
					public const string Icon = "icon-checkbox-empty";
					public const string NameKey = "bulkManagerActionMemberUnApprove_name";
					public const string IntroKey = "bulkManagerActionMemberUnApprove_intro";
					public const string ControllerRoute = "BulkManagerMemberUnApproveActionsDialogApi";
					/// <summary>
					/// Order 36 keeps UnApprove right after Approve at 30 and ahead of Lock at 40.
					/// </summary>
					public const int SortOrder = 36;
				}

				public class Unlock
				{
					/// <summary>
					/// The Id string spells UnLock with a capital L, although the class is Unlock.
					/// The string is the value, not the class name.
					/// </summary>
					public const string Id = "Member.UnLock";
					public const string Icon = "icon-unlocked";
					public const string NameKey = "bulkManagerActionMemberUnLock_name";
					public const string IntroKey = "bulkManagerActionMemberUnLock_intro";
					public const string ControllerRoute = "BulkManagerMemberUnLockActionsDialogApi";
					public const int SortOrder = 50;
				}
			}

			/// <summary>
			/// Member group delete defines only Id, Icon and SortOrder, so there is no NameKey,
			/// IntroKey or ControllerRoute constant to read for it.
			/// </summary>
			public class MemberGroup
			{
				public class Delete
				{
					public const string Id = "MemberGroup.Delete";
					public const string Icon = "icon-delete";
					public const int SortOrder = 20;
				}
			}
		}

		/// <summary>
		/// One provider per section, each with an Id equal to its class name, an icon class and a
		/// SortOrder: Content 10, Media 20, Member 30, MemberGroup 40, Dictionary 50. The classes
		/// are declared alphabetically, not in that order.
		/// </summary>
		public class BulkManagerProviders
		{
			public class BulkManagerContentProvider
			{
				public const string Id = "BulkManagerContentProvider";
				public const string Icon = "icon-document";
				public const int SortOrder = 10;
			}

			public class BulkManagerDictionaryProvider
			{
				public const string Id = "BulkManagerDictionaryProvider";
				public const string Icon = "icon-book-alt-2";
				public const int SortOrder = 50;
			}

			public class BulkManagerMediaProvider
			{
				public const string Id = "BulkManagerMediaProvider";
				public const string Icon = "icon-umb-media";
				public const int SortOrder = 20;
			}

			public class BulkManagerMemberGroupProvider
			{
				public const string Id = "BulkManagerMemberGroupProvider";
				public const string Icon = "icon-users";
				public const int SortOrder = 40;
			}

			public class BulkManagerMemberProvider
			{
				public const string Id = "BulkManagerMemberProvider";
				public const string Icon = "icon-umb-members";
				public const int SortOrder = 30;
			}
		}

		/// <summary>
		/// For each filter option, Alias is the filter's key string, NameKey its text key and
		/// SortOrder its position. Type is one of numeric, contentpicker, date, dropdown,
		/// dictionarypicker, checkboxlist, boolean or text. Several options share an order value;
		/// for example, Level, CreatedByFilter, MemberApprovedFilter and UpdateDate all use 80.
		/// </summary>
		public class BulkOptionProviders
		{
			public class Id
			{
				public const string Alias = "id";
				public const string NameKey = "bulkManagerFilter_id";
				public const string Type = "numeric";
				/// <summary>
				/// Order 15 puts the id filter between the text filter at 10 and the location
				/// filters at 20.
				/// </summary>
				public const int SortOrder = 15;
			}

			public class ContentLocationFilter
			{
				public const string Alias = "contentLocationFilter";
				public const string NameKey = "bulkManagerFilter_location";
				/// <summary>
				/// The content and dictionary location filters share the bulkManagerFilter_location
				/// key but differ in Alias and Type.
				/// </summary>
				public const string Type = "contentpicker";
				public const int SortOrder = 20;
			}

			public class CreateDate
			{
				public const string Alias = "createDate";
				public const string NameKey = "bulkManagerFilter_createDate";
				/// <summary>
				/// The create and update date filters share the date Type but sit at 70 and 80.
				/// </summary>
				public const string Type = "date";
				public const int SortOrder = 70;
			}

			public class CreatedByFilter
			{
				public const string Alias = "createdByFilter";
				public const string NameKey = "bulkManagerFilter_createdBy";
				public const string Type = "dropdown";
				public const int SortOrder = 80;
			}

			public class DictionaryLocationFilter
			{

				public const string Alias = "dictionaryLocationFilter";
				public const string NameKey = "bulkManagerFilter_location";
				public const string Type = "dictionarypicker";
				public const int SortOrder = 20;
			}

			public class DocumentTypeFilter
			{
				public const string Alias = "documentTypeFilter";
				public const string NameKey = "bulkManagerFilter_documentType";
				/// <summary>
				/// Only this option carries a second text key, MediaNameKey, next to NameKey.
				/// </summary>
				public const string MediaNameKey = "bulkManagerFilter_mediaType";
				public const string Type = "checkboxlist";
				public const int SortOrder = 40;
			}

			public class Level
			{
				public const string Alias = "level";
				public const string NameKey = "bulkManagerFilter_level";
				public const string Type = "numeric";
				public const int SortOrder = 80;
			}

			public class MemberGroupFilter
			{
				public const string Alias = "memberGroup";
				public const string NameKey = "bulkManagerFilter_memberGroup";
				/// <summary>
				/// The member group and member type filters both use the checkboxlist Type, at 20
				/// and 40.
				/// </summary>
				public const string Type = "checkboxlist";
				public const int SortOrder = 20;
			}

			public class MemberTypeFilter
			{
				public const string Alias = "memberTypeFilter";
				public const string NameKey = "bulkManagerFilter_memberType";
				public const string Type = "checkboxlist";
				public const int SortOrder = 40;
			}

			public class MemberApprovedFilter
			{
				/// <summary>
				/// The member approval and lock filters use the short boolean aliases approved and
				/// locked, at 80 and 90.
				/// </summary>
				public const string Alias = "approved";
				public const string NameKey = "bulkManagerFilter_memberApproved";
				public const string Type = "boolean";
				public const int SortOrder = 80;
			}

			public class MemberLockedFilter
			{
				public const string Alias = "locked";
				public const string NameKey = "bulkManagerFilter_memberLocked";
				public const string Type = "boolean";
				public const int SortOrder = 90;
			}

			public class OnlyRecycleBin
			{
				public const string Alias = "onlyRecylcleBin";
				public const string NameKey = "bulkManagerFilter_onlyRecyleBin";
				public const string Type = "boolean";
				public const int SortOrder = 60;
			}

			public class PublishStateFilter
			{
				public const string Alias = "publishStateFilter";
				public const string NameKey = "bulkManagerFilter_publishState";
				public const string Type = "checkboxlist";
				public const int SortOrder = 30;
			}

			public class TemplateFilter
			{
				public const string Alias = "templateFilter";
				public const string NameKey = "bulkManagerFilter_template";
				public const string Type = "dropdown";
				public const int SortOrder = 50;
			}

			public class TextFilter
			{
				/// <summary>
				/// Free-text search sorts first among the filters, at 10.
				/// </summary>
				public const string Alias = "textSearchFilter";
				public const string NameKey = "bulkManagerFilter_text";
				public const string Type = "text";
				public const int SortOrder = 10;
			}

			public class UpdateDate
			{
				public const string Alias = "updateDate";
				public const string NameKey = "bulkManagerFilter_updateDate";
				public const string Type = "date";
				public const int SortOrder = 80;
			}
		}

		/// <summary>
		/// Operator tokens are lowercase words, and negated forms join the words without a
		/// separator, as in isnot and notcontains. Before/After and GreaterThan/LessThan are
		/// distinct pairs, so each kind of comparison keeps its own tokens.
		/// </summary>
		public class QueryOperators
		{
			public const string Is = "is";
			public const string IsNot = "isnot";
			public const string Contains = "contains";
			public const string NotContains = "notcontains";
			public const string Before = "before";
			public const string After = "after";
			public const string GreaterThan = "greaterthan";
			public const string LessThan = "lessthan";
		}
	}
}
