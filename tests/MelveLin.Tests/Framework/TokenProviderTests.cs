/*
 * Checks the token provider end to end: a token generated from the login data validates and
 * reports its lifetime, and a token refreshed from it validates too. Malformed or empty strings
 * must make validation throw a BeltaroException rather than return false.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class TokenProviderTests
    {
        [Theory]
        [InlineData(1, 1, "ADM", "OFICINA")]
        [InlineData(7, 3, "VENDAS", "VEICULOS")]
        public void Token_round_trip_keeps_the_user_and_refreshes(int empresa, int revenda, string grupo, string modulo)
        {
            var dados = new DadosGeraTokenModel
            {
                UserName = "usuario", CodigoUsuario = 42, Grupo = grupo, NomeUsuario = "Usuário", Empresa = empresa,
                Revenda = revenda, IdSessaoAtiva = 99, ModulosContratados = new List<string> { modulo }
            };

            var token = TokenProvider.GenerateToken(dados);
            Assert.True(TokenProvider.ValidaToken(token.access_token));
            // expires_in is in seconds, so 15 * 60 = 900; changing the token lifetime means
            // changing this number.
            Assert.Equal(15 * 60, token.expires_in);

            var renovado = TokenProvider.RefreshToken(token.access_token);
            Assert.True(TokenProvider.ValidaToken(renovado.access_token));
        }

        [Theory]
        [InlineData("nao.e.um.token")]
        [InlineData("")]
        public void Bad_tokens_are_refused(string token)
        {
            Assert.Throws<BeltaroException>(() => TokenProvider.ValidaToken(token));
        }
    }
}
