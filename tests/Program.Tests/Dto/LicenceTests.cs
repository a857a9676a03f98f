/*
 * Tests the licence DTOs. JwtReader splits a three-part token and reads its header, signature and
 * JSON payload into a DtoPlatformLicense. DtoVolumeData does per-counter arithmetic and turns a
 * store result into counts. DtoGraceVolume compares by its period volumes.
 */
using System;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.Licensing;
using Xunit;

namespace Program.Tests.Dto
{
    public class LicenceTests
    {
        // {"alg":"none"} . {"name":"???>","max":{"w":5,"d":4,"p":3,"m":123}} . sig, base64url without padding
        private const string Token = "eyJhbGciOiJub25lIn0.eyJuYW1lIjoiPz8_PiIsIm1heCI6eyJ3Ijo1LCJkIjo0LCJwIjozLCJtIjoxMjN9fQ.c2ln";

        [Fact]
        public void LicencePayloadIsReadFromToken()
        {
            // The payload carries no used counters, so Used comes back as DtoVolumeData.Empty.
            var licence = JwtReader.GetPayload<DtoPlatformLicense>(Token);
            Assert.Equal("???>", licence.Name);
            Assert.Equal(new DtoVolumeData(5, 4, 3, 123), licence.Max);
            Assert.Equal(DtoVolumeData.Empty, licence.Used);
            Assert.Equal("{\"alg\":\"none\"}", JwtReader.GetHeader(Token));
            // GetSignature returns the third segment exactly as written in the token.
            Assert.Equal("c2ln", JwtReader.GetSignature(Token));
        }

        [Fact]
        public void TokenWithoutThreePartsIsRejected()
        {
            // An empty string and a two-part token both fail with ArgumentException, because
            // GetPayload needs three dot-separated parts.
            Assert.Throws<ArgumentException>(() => JwtReader.GetPayload(""));
            Assert.Throws<ArgumentException>(() => JwtReader.GetPayload("a.b"));
        }

        [Fact]
        public void VolumesAddSubtractAndCountStoredDocumentsPerCounter()
        {
            var max = new DtoVolumeData(10, 20, 30, 40);
            var used = new DtoVolumeData(11, 5, 30, 1);
            // Subtraction works counter by counter and may go negative: 10 - 11 = -1, 20 - 5 = 15,
            // 30 - 30 = 0, 40 - 1 = 39.
            Assert.Equal(new DtoVolumeData(-1, 15, 0, 39), DtoVolumeData.Subtract(max, used));
            Assert.Equal(new DtoVolumeData(21, 25, 60, 41), DtoVolumeData.Add(max, used));
            Assert.True(DtoVolumeData.Subtract(max, used).HasCounterLargerThanZero());
            // One positive counter is enough for HasCounterLargerThanZero; zeros and negatives
            // alone give false.
            Assert.False(new DtoVolumeData(0, -1, 0, 0).HasCounterLargerThanZero());

            var stored = new StoreResult { Success = true, DocumentsInserted = 2, MediaInserted = 3, WorkItemsInserted = 1 };
            // Documents inserted go to the second counter and media to the fourth, while work
            // items inserted are not counted. A failed store gives Empty.
            Assert.Equal(new DtoVolumeData(0, 2, 0, 3), DtoVolumeData.FromStoreResult(stored));
            stored.Success = false;
            Assert.Equal(DtoVolumeData.Empty, DtoVolumeData.FromStoreResult(stored));
        }

        [Fact]
        public void GraceVolumesAreEqualByTheirPeriods()
        {
            var same = new DtoGraceVolume { Period3 = new DtoVolumeData(3, 3, 3, 3) };
            // Quick(3) yields the same periods as setting Period3 to 3 in every counter, and the
            // equal instances share a hash code. Quick(0, 0, 3) does not equal them.
            Assert.Equal(same, DtoGraceVolume.Quick(3));
            Assert.Equal(same.GetHashCode(), DtoGraceVolume.Quick(3).GetHashCode());
            Assert.NotEqual(same, DtoGraceVolume.Quick(0, 0, 3));
        }
    }
}
