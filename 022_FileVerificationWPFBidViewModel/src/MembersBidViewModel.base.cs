/*
 * Nested helper classes for the bidder view model, each holding one reference record in a public
 * field and exposing a single bool method that compares a candidate against it. Their method
 * signatures fit Predicate or Func delegates, so one of these objects can carry the state for a
 * list search. The two row matchers test a ProjectSpecializedRowInfo by looking up fixed keys in
 * its TabRows and comparing each cell's Value to a property of the held record. The other classes
 * compare two records of the same type, either by RowId or by a few identifying properties. Every
 * method reads its field, so the field must be assigned before the method is called.
 */
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Collections.Generic;
namespace FileVerification.WPF.Bid.ViewModel
{
    public partial class MembersBidViewModel : BaseViewModel
    {
        private sealed partial class PerformanceRowMatcher
        {
            /// <summary>
            /// The record that rows are tested against; it must be set before MatchesRow runs.
            /// </summary>
            public BiddersPerformanceInfo item;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool MatchesRow(ProjectSpecializedRowInfo x)
            {
                // The chain walks seven keys in a fixed order. Each level checks that the current
                // cell equals its property and that the next key exists before indexing it, so a
                // missing key anywhere yields false rather than a KeyNotFoundException.
                if (((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1308858133596"))
                {
                    // A null property is replaced by the empty string, so it matches only a cell
                    // whose Value is exactly empty; for example, a null OrganizationCode equals a
                    // cell Value of "" but not a null Value.
                    if (x.TabRows["C3F_1308858133596"].Value == (item.OrganizationCode ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1308438553492"))
                    {
                        if (x.TabRows["C3F_1308438553492"].Value == (item.PerformanceName ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1416187021183"))
                        {
                            if (x.TabRows["C3F_1416187021183"].Value == (item.PerformanceNum ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1310625411926"))
                            {
                                if (x.TabRows["C3F_1310625411926"].Value == (item.PerformanceType ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1319552203146"))
                                {
                                    if (x.TabRows["C3F_1319552203146"].Value == (item.PerformanceScale ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1308858133835"))
                                    {
                                        if (x.TabRows["C3F_1308858133835"].Value == (item.ConstructionArea ?? "") && ((System.Collections.Generic.Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1387872647904"))
                                        {
                                            // Reached only when all seven keys exist and the first
                                            // six values matched, so this last comparison alone
                                            // decides the result.
                                            return x.TabRows["C3F_1387872647904"].Value == (item.PrjManager ?? "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                // Returned when any key is absent or any earlier value differs.
                return false;
            }
        }

        private sealed class PerformanceRowIdMatcher
        {
            /// <summary>
            /// The record whose RowId candidates are compared with.
            /// </summary>
            public BiddersPerformanceInfo rowInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool HasSameRowId(BiddersPerformanceInfo s)
            {
                // Identity rests on RowId alone, so records with different names or codes still
                // match if their RowId is equal.
                return s.RowId == rowInfo.RowId;
            }
        }

        private sealed class ProjectRowMatcher
        {
            public BiddersProjectInfo item;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool MatchesRow(ProjectSpecializedRowInfo x)
            {
                // Follows the same key-by-key pattern as the performance matcher, with its own
                // seven keys and the project properties ProjectName, ProjectNum, FbPerson,
                // ProjectScale, ConstructionArea and PrjManager.
                if (((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1310625574767"))
                {
                    if (x.TabRows["C3F_1310625574767"].Value == (item.OrganizationCode ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1316935497117"))
                    {
                        if (x.TabRows["C3F_1316935497117"].Value == (item.ProjectName ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1416186927941"))
                        {
                            if (x.TabRows["C3F_1416186927941"].Value == (item.ProjectNum ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1309754865468"))
                            {
                                if (x.TabRows["C3F_1309754865468"].Value == (item.FbPerson ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1322879932793"))
                                {
                                    if (x.TabRows["C3F_1322879932793"].Value == (item.ProjectScale ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1316936344780"))
                                    {
                                        if (x.TabRows["C3F_1316936344780"].Value == (item.ConstructionArea ?? "") && ((Dictionary<string, ProjectSpecializedInfo>)x.TabRows).ContainsKey("C3F_1387934696236"))
                                        {
                                            return x.TabRows["C3F_1387934696236"].Value == (item.PrjManager ?? "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returned when any of the seven keys is missing or any value differs.
                return false;
            }
        }

        private sealed class ProjectRowIdMatcher
        {
            public BiddersProjectInfo rowInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool HasSameRowId(BiddersProjectInfo s)
            {
                // Project records count as the same when their RowId values are equal, whatever
                // their other properties hold.
                return s.RowId == rowInfo.RowId;
            }
        }

        private sealed class BidderMatcher
        {
            public BiddersInfo biddersInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsSameBidder(BiddersInfo x)
            {
                // Two bidders are the same when both OrganizationCode and BidderName are equal;
                // unlike the row matchers, no null-to-empty substitution is made here.
                return x.OrganizationCode == biddersInfo.OrganizationCode && x.BidderName == biddersInfo.BidderName;
            }
        }

        private sealed class QualificationMatcher
        {
            public BiddersQualificationListInfo biddersquaInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsSameQualification(BiddersQualificationListInfo x)
            {
                // A qualification is identified by organization code, organization name and
                // license together, so two entries for the same organization with different
                // licenses do not match.
                return x.OrganizationCode == biddersquaInfo.OrganizationCode && x.OrganizationName == biddersquaInfo.OrganizationName && x.QualificationLicense == biddersquaInfo.QualificationLicense;
            }
        }

        private sealed class HonorMatcher
        {
            public BiddersHonorInfo biddersHonorInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsSameHonor(BiddersHonorInfo x)
            {
                // Honors match on organization code, honor name and honored project, so the same
                // honor name under another project counts as distinct.
                return x.OrganizationCode == biddersHonorInfo.OrganizationCode && x.HonorName == biddersHonorInfo.HonorName && x.HonorProject == biddersHonorInfo.HonorProject;
            }
        }

        private sealed class PerformanceMatcher
        {
            public BiddersPerformanceInfo biddersPerforInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsSamePerformance(BiddersPerformanceInfo x)
            {
                // Uses the same three properties the performance row matcher checks first, but
                // compares two records directly, without the empty-string fallback, and ignores
                // type, scale, area and manager.
                return x.OrganizationCode == biddersPerforInfo.OrganizationCode && x.PerformanceName == biddersPerforInfo.PerformanceName && x.PerformanceNum == biddersPerforInfo.PerformanceNum;
            }
        }

        private sealed class ProjectMatcher
        {
            public BiddersProjectInfo biddersProjectInfo;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsSameProject(BiddersProjectInfo x)
            {
                // Projects match on OrganizationCode, ProjectName and ProjectNum only; FbPerson,
                // scale, area and manager, which the row matcher also checks, are not compared
                // here.
                return x.OrganizationCode == biddersProjectInfo.OrganizationCode && x.ProjectName == biddersProjectInfo.ProjectName && x.ProjectNum == biddersProjectInfo.ProjectNum;
            }
        }
    }
}
