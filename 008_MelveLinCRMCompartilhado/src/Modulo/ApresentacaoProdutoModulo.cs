/*
 * Reads and records the product-presentation step of a CRM contact, stored as a CAC activity under
 * the fixed code APR. ObterDadosApresentacaoProduto loads that activity, maps its status to a
 * numeric result and, when there is a result or a linked providencia, looks up the contact type of
 * the latest APR providencia. AtualizaDadosApresentacaoProduto goes the other way: it validates
 * the input, picks a contact form, inserts a providencia and then saves the activity. Both methods
 * build fresh CacAtividadeModulo, CacProvidenciaModulo or CacFormaContatoModulo instances per call
 * and share no state beyond the ATIVIDADE code.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Net;
using System.Linq;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class ApresentacaoProdutoModulo : BaseModulo
    {
        /// <summary>
        /// Activity code used to find and save the activity and to filter the CAC_PROVIDENCIA
        /// lookups, so both methods read and write the same rows.
        /// </summary>
        private const string ATIVIDADE = "APR";

        /// <summary>
        /// With no matching activity row it returns Resultado 0, a null TipoApresentacaoProduto and
        /// a null Comentario, and no contact-type query runs.
        /// </summary>
        public ApresentacaoProdutoModel ObterDadosApresentacaoProduto(FiltroApresentacaoProdutoModel pFiltro)
        {
            string Comentario = null;
            int? TipoApresentacaoProduto = null;
            int? Providencia = null;
            int Resultado = 0;

            var cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE
            };

            // Only the first returned row is used if the filter matches more than one.
            var dtbCacAtividade = new CacAtividadeModulo().GetCacAtividade(cacAtividade);

            if (dtbCacAtividade.Rows.Count > 0)
            {
                var dataRow = dtbCacAtividade.Rows[0];

                Comentario = dataRow["OBSERVACAO"].ToString();

                // STATUS "P" gives 0 and "R" gives 1; any other value leaves Resultado at its
                // initial 0.
                switch (dataRow["STATUS"].ToString())
                {
                    case "P":
                        Resultado = 0;
                        break;
                    case "R":
                        Resultado = 1;
                        break;
                }

                // Providencia serves only as a flag for the next step; its value is not used in
                // the query.
                if (!string.IsNullOrEmpty(dataRow["PROVIDENCIA"].ToString()))
                {
                    Providencia = dataRow["PROVIDENCIA"].ToString().ToInt();
                }
            }

            // Example: STATUS "P" with an empty PROVIDENCIA skips the lookup and leaves
            // TipoApresentacaoProduto null, while STATUS "R" or any non-empty PROVIDENCIA runs it.
            if (Resultado != 0 || Providencia != null)
            {
                // The inner subqueries take the highest PROVIDENCIA number for this company,
                // dealer, contact and APR code, not the one stored on the activity, and do not
                // filter by ficha.
                var sqlFormaContato = $@"
                    SELECT TIPO_CONTATO
                    FROM CAC_FORMA_CONTATO
                    WHERE EMPRESA = {pFiltro.Empresa}
                    AND FORMA_CONTATO = (SELECT FORMA_CONTATO
                                            FROM CAC_PROVIDENCIA
                                            WHERE EMPRESA = {pFiltro.Empresa}
                                            AND REVENDA = {pFiltro.Revenda}
                                            AND CONTATO = {pFiltro.Contato}
                                            AND COD_ATIVIDADE = '{ATIVIDADE}'
                                            AND PROVIDENCIA = (SELECT MAX(PROVIDENCIA)
                                                                FROM CAC_PROVIDENCIA
                                                                WHERE EMPRESA = {pFiltro.Empresa}
                                                                AND REVENDA = {pFiltro.Revenda}
                                                                AND CONTATO = {pFiltro.Contato}
                                                                AND COD_ATIVIDADE = '{ATIVIDADE}'))
                    ";

                var tipoContato = DbContext.ObterScalar<string>(sqlFormaContato);

                // TIPO_CONTATO "SHOW" maps to 0 and "VEXT" to 1; any other value, including null,
                // leaves the type null.
                switch (tipoContato)
                {
                    case "SHOW":
                        TipoApresentacaoProduto = 0;
                        break;
                    case "VEXT":
                        TipoApresentacaoProduto = 1;
                        break;
                    default:
                        break;
                }
            }

            var resultado = new ApresentacaoProdutoModel()
            {
                Resultado = Resultado,
                TipoApresentacaoProduto = TipoApresentacaoProduto,
                Comentario = Comentario
            };

            return resultado;
        }

        /// <summary>
        /// Validates the input, chooses a contact form, records a providencia and then saves the
        /// APR activity with the mapped status, in that order.
        /// </summary>
        public void AtualizaDadosApresentacaoProduto(AtualizaApresentacaoProdutoModel pFiltro)
        {
            // Messages are gathered first and handed to RaiseBeltaroException together with
            // PreconditionFailed, so one call reports every failed check.
            var errors = new ExceptionList();

            if (pFiltro.Empresa <= 0)
            {
                errors.AddMessage("Empresa não informada.");
            }

            if (pFiltro.Revenda <= 0)
            {
                errors.AddMessage("Revenda não informada.");
            }

            if (pFiltro.Resultado == 1 && pFiltro.TipoApresentacaoProduto == null)
            {
                errors.AddMessage("Forma de Contato não informada.");
            }

            errors.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // Resultado 0 maps to "N" and 1 to "R"; any other value keeps the default "R".
            var status = "R";

            switch (pFiltro.Resultado)
            {
                case 0:
                    status = "N";
                    break;
                case 1:
                    status = "R";
                    break;
            }

            var tipoContato = 0;

            // Validation requires a type only when Resultado is 1, so this branch covers the one
            // case where no type is given and none is required.
            if (pFiltro.Resultado == 0 && pFiltro.TipoApresentacaoProduto == null)
            {
                // Takes the contact form of the ficha's principal contact across this contact's
                // activities; DISTINCT reduces repeated values, and ObterScalar reads a single
                // one.
                var sqlFormaContato = string.Format(
                    @"select DISTINCT CC.FORMA_CONTATO
                          from CAC_ATIVIDADE CA
                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                    CF.REVENDA = CA.REVENDA and
                                                    CF.FICHA = CA.FICHA)
                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                      CC.REVENDA = CF.REVENDA and
                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                         where CA.EMPRESA = {0}
                           and CA.REVENDA = {1}
                           and CA.CONTATO = {2}",
                           pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);

                tipoContato = DbContext.ObterScalar<int>(sqlFormaContato);
            }
            else
            {
                // Converts the 0 or 1 presentation type into the company's contact-form code.
                var cacFormaContatoModulo = new CacFormaContatoModulo();
                tipoContato = cacFormaContatoModulo.ObterFormaShowExt(pFiltro.TipoApresentacaoProduto.Value, pFiltro.Empresa);
            }

            // The default text is used only for the providencia; the activity's Observacao below
            // gets pFiltro.Comentario as given, even when null or empty.
            var comentario = "Apresentacao do Produto atualizada";
            if (!string.IsNullOrEmpty(pFiltro.Comentario))
                comentario = pFiltro.Comentario;

            var cacProvidenciaModulo = new CacProvidenciaModulo();

            // The same form code is passed in both contact-form positions, and the activity code
            // ties this providencia to APR.
            int? idProvidencia = cacProvidenciaModulo.IncluirProvidencia(
                pFiltro.Empresa,
                pFiltro.Revenda,
                pFiltro.Contato,
                pFiltro.Usuario,
                -1,
                tipoContato,
                tipoContato,
                comentario,
                null,
                -1,
                false,
                ATIVIDADE,
                "S",
                "N",
                "M",
                null);

            // In the no-type branch the providencia is still inserted, but the activity is saved
            // with no link to it.
            if (pFiltro.Resultado == 0 && pFiltro.TipoApresentacaoProduto == null)
            {
                idProvidencia = null;
            }

            var atividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = status,
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "N",
                Providencia = idProvidencia,
            };

            var cacAtividadeModulo = new CacAtividadeModulo();
            // Runs last so the activity can carry the providencia id returned above.
            cacAtividadeModulo.PostCacAtividade(atividade, false);
        }
    }
}
