/*
 * Checks that JunLogModulo.AdicionaListaLog appends exactly one record carrying the company,
 * branch and canonical code. The given object is serialised into either the request or the
 * response JSON, chosen by the message direction.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Recapagem.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    public class JunLogModuloTests
    {
        [Theory]
        [InlineData(MensagemDirecao.SAIDA, true)]               // sent to AlvoDor: the object is the request
        [InlineData(MensagemDirecao.ENTRADA, false)]            // AlvoDor's answer: the object is the response
        public void AdicionaListaLog_keeps_the_object_as_request_or_response_by_direction(MensagemDirecao direcao, bool comoRequisicao)
        {
            var lista = new List<JunRegistroLog>();

            // The module is built with JUN_GRUPO_PECAS, yet the record must carry
            // CadastroGrupoItem, so the canonical code is converted on the way.
            new JunLogModulo(1, 2, Canonico.JUN_GRUPO_PECAS).AdicionaListaLog("S", "Envio do Grupo", direcao, MensagemStatus.PENDENTE,
                MensagemTipo.ENVIO, "", "", "", new { cdGrupo = 7 }, ref lista);

            var registro = Assert.Single(lista);
            Assert.Equal((1, 2, (int)Canonico.CadastroGrupoItem), (registro.Empresa, registro.Revenda, registro.Canonico));
            // The anonymous object serialises with its property name unchanged, giving
            // {"cdGrupo":7}. The other JSON field stays null.
            Assert.Equal(comoRequisicao ? "{\"cdGrupo\":7}" : null, registro.JsonRequest);
            Assert.Equal(comoRequisicao ? null : "{\"cdGrupo\":7}", registro.JsonResponse);
        }
    }
}
