using System.Security.Cryptography;
using MelveLin.Geral;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Encripta and Decripta of FuncoesGerais (AES, ECB, zero padding, hexadecimal text).
    /// </summary>
    public class FuncoesGeraisCriptografiaTests
    {
        [Fact]
        public void Decripta_gives_back_the_text_without_the_padding_zeros()
        {
            const string chave = "0123456789ABCDEF";

            var criptografado = FuncoesGerais.Encripta(chave, "texto", CipherMode.ECB);

            Assert.Equal("texto", FuncoesGerais.Decripta(chave, criptografado, CipherMode.ECB));
        }
    }
}
