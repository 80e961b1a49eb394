/*
 * Typed digits become a phone number paired with its length; the assembly attribute runs all of
 * the assembly's tests one at a time.
 */
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PhoneNumberTests
    {
        [Fact]
        public void DigitsBecomeAPhoneNumberAndOtherCharactersAreRefused()
        {
            Assert.Equal(("(555) 123-4567", 14), Program.Type("5551234567"));
            // The a is refused, so only 555 arrives, giving "(555) " of length 6.
            Assert.Equal(("(555) ", 6), Program.Type("55a5"));
        }
    }
}
