/*
 * Checks IsCpf on masked and bare numbers: both check digits must match, and repeated digits, ten
 * digits, an empty string and null all return false.
 */
using MelveLin.Utils;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class CpfCnpjUtilsTests
    {
        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224725", true)]
        [InlineData("529.982.247-24", false)]
        [InlineData("111.111.111-11", false)]
        [InlineData("5299822472", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsCpf_checks_both_check_digits_and_rejects_repeated_digits(string cpf, bool valido)
        {
            Assert.Equal(valido, CpfCnpjUtils.IsCpf(cpf));
        }
    }
}
