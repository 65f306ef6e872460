/*
 * Lists open contacts (SITUACAO 'A') for one company and branch, and closes the ones a caller has
 * marked. ListarContatos builds SQL from a fixed base query plus optional fragments for scheduling
 * month, contact period, revision types and opening users, then adds an origin condition and
 * ordering. The two list filters are bound as parameters, while the date conditions are written
 * into the SQL text. FecharContatos works on rows shaped like the listing result: for each row
 * whose Selecionado is 'S' it finalizes the contact and then records a providence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models;
using MelveLin.Infra.Enum;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Modulo;
using MelveLin.Oficina.Modulo;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class EncerraContatoModulo : BaseModulo
    {
        public EncerraContatoModulo() : this(null)
        {
        }

        public EncerraContatoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<DadosEncerraContatoModel> ListarContatos(FiltroEncerraContatoModel filtro)
        {
            // The dialect matters only to DataHoraPSql, which formats the period bounds as date
            // literals for Oracle or SQL Server.
            TipoBanco tipoBanco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

            // Each fragment starts with " and", so the text can be appended after the fixed WHERE
            // conditions in any combination. Lists that stay null are still passed as parameters,
            // but no placeholder refers to them.
            string where = "";
            List<int> TipoRevisaoList = null, UsuarioList = null;

            // Filtro de data
            if (filtro.DataAgendamento != null)
            {
                where += $@" and CAC.MES_AGENDAMENTO = {((DateTime)filtro.DataAgendamento).Month}
                                      and CAC.ANO_AGENDAMENTO = {((DateTime)filtro.DataAgendamento).Year} ";
            }

            // Filtro de periodo
            if (filtro.DataInicialContato != null && filtro.DataFinalContato != null)
            {
                // The period applies only when both ends are given, and one end alone is ignored.
                // A reversed range is rejected before any SQL is built. Equal ends are allowed,
                // and BETWEEN includes both bounds.
                if(filtro.DataInicialContato > filtro.DataFinalContato)
                    throw new BeltaroException("Data final inferior a data inicial informada.");

                where += $@" and CAC.DTA_CONTATO between {CNPUtils.DataHoraPSql(filtro.DataInicialContato, tipoBanco)} 
                                                                  and {CNPUtils.DataHoraPSql(filtro.DataFinalContato, tipoBanco)} ";
            }

            // Filtro de Tipo de Revisão
            if (!filtro.TipoRevisao.IsNullOrEmpty())
            {
                where += " AND CAC.TIPO_REVISAO_SERVICO in :filtroTipoRevisao ";
                // A comma-separated string such as "1,3" becomes [1, 3] for the IN placeholder.
                // int.Parse throws on a non-numeric piece or on the empty piece left by a trailing
                // comma.
                TipoRevisaoList = filtro.TipoRevisao.Split(',').Select(item =>
                {
                    return int.Parse(item);
                }).ToList();
            }

            // Filtro de usuário
            if (!filtro.Usuario.IsNullOrEmpty())
            {
                where += " AND CAC.USUARIO_ABRIU in :filtroUsuario ";
                // Parsed the same way as the revision types, for example "10,12" becomes [10, 12].
                UsuarioList = filtro.Usuario.Split(',').Select(item =>
                {
                    return int.Parse(item);
                }).ToList();
            }

            // Consulta base
            string sql = $@" SELECT CAC.EMPRESA Empresa,
                                     CAC.REVENDA Revenda,
                                     CAC.CONTATO Contato,
                                     CAC.DTA_CONTATO DataContato,
                                     CAC.CLIENTE Cliente,
                                     CLI.NOME NomeCliente,
                                     CAC.DES_CONTATO DescricaoContato,
                                     'Revisão' OrigemContato,
                                     'N' Selecionado
                              FROM CAC_CONTATO CAC
                              LEFT JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CAC.CLIENTE)
                              WHERE CAC.EMPRESA = :Empresa
                                AND CAC.REVENDA = :Revenda
                                AND CAC.SITUACAO = 'A'
                                {where} ";

            // Origem do contato
            switch (filtro.OrigemContato)
            {
                // 'O' or 'R' keeps one origin, and any other character keeps both. ORDER BY is
                // added in each branch, so this step must run after the WHERE text is complete.
                case 'O':
                    sql += " and CAC.ORIGEM = 'O' order by CAC.CONTATO ";
                    break;
                case 'R':
                    sql += " and CAC.ORIGEM = 'R' order by CAC.CONTATO ";
                    break;
                default:
                    sql += " and CAC.ORIGEM in ('R', 'O') order by CAC.CONTATO ";
                    break;
            }

            // The property names must match the placeholders :Empresa, :Revenda,
            // :filtroTipoRevisao and :filtroUsuario.
            var parametros = new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                filtroTipoRevisao = TipoRevisaoList,
                filtroUsuario = UsuarioList
            };

            // Every row comes back with Selecionado 'N' and OrigemContato 'Revisão' as literal
            // columns. A caller sets Selecionado to 'S' on the rows to pass to FecharContatos.
            return DbContext.ObterLista<DadosEncerraContatoModel>(sql, parametros);
        }

        public string FecharContatos(List<DadosEncerraContatoModel> registros, int usuario, string descricaoProvidencia, int motivoProvidencia)
        {
            // Only rows marked 'S' are processed. Any other value, including 'N', is skipped.
            List<DadosEncerraContatoModel> registrosSelecionados = registros.FindAll(x => x.Selecionado == 'S');

            // An empty selection returns a message instead of throwing.
            if(registrosSelecionados.Count == 0)
                return "Nenhum contato foi selecionado.";

            try
            {
                CacContatoModulo cacContatoModulo = new CacContatoModulo();
                CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
                
                OfiParametroModulo mdlOfiParametro = new OfiParametroModulo();
                // FORMA_CONTATO is read once, using the first selected row's company and branch,
                // and that value is used for every contact. It is parsed with int.Parse inside the
                // loop, so a non-numeric value fails there.
                string parametroOficina = mdlOfiParametro.ObterParametroOficina(registrosSelecionados[0].Empresa, registrosSelecionados[0].Revenda, "FORMA_CONTATO", null);

                foreach (var contato in registrosSelecionados)
                {
                    // The contact is finalized with the current time before its providence is
                    // recorded. The same user, description and reason apply to every contact.
                    cacContatoModulo.FinalizaContato(contato.Empresa, contato.Revenda, contato.Contato, DateTime.Now, true, null);
                    cacProvidenciaModulo.NovaProvidencia(
                        contato.Empresa,
                        contato.Revenda,
                        contato.Contato,
                        usuario,
                        usuario,
                        int.Parse(parametroOficina),
                        0,
                        descricaoProvidencia,
                        null,
                        motivoProvidencia,
                        "S",
                        "S",
                        "N",
                        "M",
                        "N",
                        "",
                        null
                    );
                }

                return "Atualização Efetuada com Sucesso.";
            }
            catch
            {
                // Any exception in the try block is replaced by this one, which carries only a
                // fixed message and no inner exception.
                throw new BeltaroException("[Erro 2149] Erro no Cancelamento do Atendimento.");
            }
        }
    }
}
