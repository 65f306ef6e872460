/*
 * Holds two independent lookups that run through the inherited DbContext. One reads the NOVO_USADO
 * value of a CAC_CONTATO row and falls back to a value from the request; the other lists
 * CAC_FORMA_CONTATO entries for one code.
 */
using Dapper;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulos
{
    public class FluxoRegistroAtendimentoModulo : BaseModulo
    {
        public string BuscaDadosInteresseCliente(DadosInteresseCliente model)
        {
            string ret = "";
            string sql = "";
            sql = @"select NOVO_USADO
                            from CAC_CONTATO
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato";

            var novoUsado = DbContext.ExecuteScalar<string>(sql, new

            { model.Empresa, model.Revenda, model.Contato });

            // A stored value always wins. Only when the contact has none, PvOrigem is "V" and
            // SolicitaInteresse is set is NovoUsado mapped: 0 gives "N", 1 gives "U" and 2 gives
            // "C", while any other number leaves ret empty. For example, with no stored value and
            // NovoUsado 2 the result is "C". In every case the caller gets "" rather than null.
            if (model.PvOrigem == "V" && model.SolicitaInteresse && string.IsNullOrEmpty(novoUsado))
            {
                switch (model.NovoUsado)
                {
                    case 0: ret = "N"; break;
                    case 1: ret = "U"; break;
                    case 2: ret = "C"; break;
                }
                novoUsado = ret;
            }
            if (!string.IsNullOrEmpty(novoUsado))
                return novoUsado;
            else
                return "";

        }

        /// <summary>
        /// Only forms that have a TIPO_FORMA_CONTATO are returned. The method takes no transaction
        /// parameter and passes null to the DbContext.
        /// </summary>
        public List<RetornaFormaContatoModel> RetornaFormaContato(int Empresa, int FormaContato)
        {

            string commandText = @"select FORMA_CONTATO as formaContato, DES_FORMA_CONTATO as DesFormaContato
                                                     from CAC_FORMA_CONTATO
                                                     where TIPO_FORMA_CONTATO is not null
                                                     AND EMPRESA = :Empresa
                                                     AND FORMA_CONTATO = :FormaContato
                                                     ORDER BY DES_FORMA_CONTATO ASC";

            return DbContext.ObterLista<RetornaFormaContatoModel>(commandText,
                 new { Empresa, FormaContato }, null);


        }
    }
}
