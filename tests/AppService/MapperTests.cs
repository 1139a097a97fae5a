using System;
using System.Linq;
using AppService.Frameworks.Core.Mappers;
using Xunit;

namespace cyviRix.Tests.AppService
{
    public class MapperTests
    {
        private enum Status { None, Active, Closed, Legacy }
        private enum StatusDto { Unknown, Active, Closed }

        [Fact]
        public void EnumMapperPairsMembersByNameBothWays()
        {
            var mapper = EnumMapper<Status, StatusDto>.GetEnumMapper;
            // One cached instance exists per type pair.
            Assert.Same(mapper, EnumMapper<Status, StatusDto>.GetEnumMapper);
            Assert.Equal(StatusDto.Closed, mapper.Map(Status.Closed));
            Assert.Equal(Status.Active, mapper.Map(StatusDto.Active));
            // Members pair by name. Legacy has no counterpart, so Map gives the target's default
            // (Unknown) and MapNullable gives null.
            Assert.Equal(StatusDto.Unknown, mapper.Map(Status.Legacy));
            Assert.Null(mapper.MapNullable((Status?)Status.Legacy));
            Assert.Equal(Status.Closed, mapper.MapNullable((StatusDto?)StatusDto.Closed));
        }

        [Fact]
        public void ExplicitMappingsMustBeOneToOneUnlessOneWay()
        {
            var mapper = new EnumMapper<Status, StatusDto>(Tuple.Create(Status.None, StatusDto.Unknown), Tuple.Create(Status.Legacy, StatusDto.Closed));
            Assert.Equal(Status.Legacy, mapper.Map(StatusDto.Closed));
            // Explicit pairs replace name matching completely: Active exists on both sides yet
            // falls back to the default, None.
            Assert.Equal(Status.None, mapper.Map(StatusDto.Active));
            Assert.Null(mapper.MapNullable((StatusDto?)null));
            // A null mapping array leaves every value unmapped.
            Assert.Null(new EnumMapper<Status, StatusDto>((Tuple<Status, StatusDto>[])null).MapNullable((Status?)Status.None));

            var twice = new[] { Tuple.Create(Status.Closed, StatusDto.Closed), Tuple.Create(Status.Legacy, StatusDto.Closed) };
            // Two sources on one target would make the reverse direction ambiguous, so this is
            // refused. The one-way mapper accepts it.
            Assert.Throws<ArgumentException>(() => new EnumMapper<Status, StatusDto>(twice));
            var oneWay = new OneWayEnumMapper<Status, StatusDto>(twice);
            Assert.Equal(StatusDto.Closed, oneWay.Map(Status.Legacy));
            Assert.Equal(StatusDto.Unknown, oneWay.Map(Status.Active));
            // An unmapped value gives null from MapNullable but the default from Map.
            Assert.Null(oneWay.MapNullable(Status.None));
        }

        [Fact]
        public void IdListsAreSplitIntoGuidsAndCodes()
        {
            var id = Guid.NewGuid();
            // Empty and unparsable entries are dropped.
            Assert.Equal(new[] { id }, MapperUtilities.SplitGuids($"x;;{id};"));
            Assert.Empty(MapperUtilities.SplitGuids(" "));
            Assert.Null(MapperUtilities.TryParseNullableGuid("x"));

            var split = MapperUtilities.SplitDiagnosisIds($"J45.909;{id};E11.9;J45.909");
            Assert.Equal(new[] { id }, split.Ids);
            // Duplicate codes are dropped and first-seen order is kept.
            Assert.Equal(new[] { "J45.909", "E11.9" }, split.Codes);
            Assert.Empty(MapperUtilities.SplitDiagnosisIds(null).Codes);
        }
    }
}
