/*
 * Reads from FIA_PARAMETRO the MVP transaction code that a company and dealership use, picking the
 * column by item type.
 */
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.Fabrica.Ralretor.Modulo
{
    public class FiaParametroModulo : BaseModulo
    {
        public FiaParametroModulo() { }

        public string ObterTransacaoMVP (int empresa, int revenda, string tipo = "PECA")
        {
            string coluna = string.Empty;

            // The column name is concatenated into the SQL, but only from these fixed literals:
            // "PECA" picks TRANSACAO_PECAS_MVP and "SERVICO" picks TRANSACAO_SERVICOS_MVP, using a
            // case-sensitive comparison.
            if (tipo == "PECA")
            {
                coluna = "TRANSACAO_PECAS_MVP";
            }
            if (tipo == "SERVICO")
            {
                coluna = "TRANSACAO_SERVICOS_MVP";
            }
            var sqlFilter = @"Select " + coluna + @" from FIA_PARAMETRO
                              where EMPRESA = :empresa
                                and REVENDA = :revenda";
            return DbContext.ObterScalar<string>(sqlFilter, new { empresa, revenda });
        }
    }
}
