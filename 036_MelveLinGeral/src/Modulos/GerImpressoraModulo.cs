/*
 * Reads and writes GER_IMPRESSORA rows, keyed by EMPRESA, REVENDA and IMPRESSORA. Most queries
 * share the column list from GetSelectString, while the listing by IP_APLICATIVO maps a different
 * set that includes timer and keep-alive fields. Inserts, the IP_APLICATIVO, keep-alive and
 * full-row updates, and deletes read the current row where needed, write, then log through the
 * shared FuncoesGerais with an operation letter (I, A or E) and the key
 * "empresa-revenda-impressora". PutTimerRomaneio matches on IP_APLICATIVO alone and writes no log.
 * The static romaneio lookup runs on Conexao.GetInstance() instead of DbContext.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos
{
    public class GerImpressoraModulo : BaseModulo
    {
        /// <summary>
        /// One instance per module, used only for GravaLogAlteracao calls.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();

        public List<GerImpressoraConfigAppRomaneioModel> GetTodasGerImpressora(string? ipOrigem)
        {
            // With a null or empty ipOrigem the WHERE is omitted and every printer is returned;
            // the parameter is still passed but the SQL does not reference it.
            var whereSql = !string.IsNullOrEmpty(ipOrigem) ? " WHERE IP_APLICATIVO = :ipOrigem" : "";

            // Aliases match GerImpressoraConfigAppRomaneioModel; here DATA_KEEP_ALIVE is read as
            // UltimoAcesso, while GetSelectString maps it to DataKeepAlive.
            string sql = $@" select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        IMPRESSORA as Impressora,
                        DES_IMPRESSORA as DesImpressora,
                        IMPRESSORA_ETIQUETA as TipoImpressora,
                        IP_APLICATIVO as IpAplicativo,
                        TIMER_ROMANEIO  as TimerRomaneio,
                        DATA_KEEP_ALIVE as UltimoAcesso,
                        IMPRIMIR_PDF as ImprimirPDF,
                        TIME_START_ALIVE as TimeStartAlive,
                        TIME_STOP_ALIVE as TimeStopAlive
                    from GER_IMPRESSORA {whereSql} order by IMPRESSORA";

            return DbContext.ObterLista<GerImpressoraConfigAppRomaneioModel>(sql, new { ipOrigem });
        }

        public List<GerImpressoraModel> GetGerImpressora(int empresa, int revenda)
        {
            // Returns the printers of one EMPRESA and REVENDA pair, ordered by printer number,
            // using the shared column list.
            string sql = $@"{GetSelectString()} where EMPRESA = :empresa and REVENDA = :revenda order by IMPRESSORA";

            return DbContext.ObterLista<GerImpressoraModel>(sql, new { empresa, revenda });
        }

        public static GerImpressoraModel? GetGerImpressoraParaRomaneio(int empresa, int revenda, int impressora)
        {
            // Being static, this needs no module instance. The three integers are written straight
            // into the SQL text and the query runs on the Conexao singleton, and the nullable
            // return type allows for no match.
            string sql = $@"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and IMPRESSORA = {impressora}";

            return Conexao.GetInstance().Obter<GerImpressoraModel>(sql);
        }

        /// <summary>
        /// Shared SELECT prefix ending in a space after the table name so callers can append a
        /// where clause; aliases follow GerImpressoraModel property names.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        IMPRESSORA as Impressora,
                        DES_IMPRESSORA as DesImpressora,
                        COMANDO as Comando,
                        IMPRESSORA_ETIQUETA as ImpressoraEtiqueta,
                        COMANDO_CORTE as ComandoCorte,
                        NRO_VIAS_ROMANEIO as NroViasRomaneio,
                        PORTA_COMUNICACAO as PortaComunicacao,
                        QUALIDADE_IMPRESSAO as QualidadeImpressao,
                        IP_APLICATIVO as IpAplicativo,
                        DATA_KEEP_ALIVE as DataKeepAlive,
                        IMPRIMIR_PDF as ImprimirPdf
                     from GER_IMPRESSORA ";
        }

        public void PostGerImpressora(GerImpressoraModel model)
        {
            // Parameters bind by name from the model, so each :Name in VALUES needs a matching
            // GerImpressoraModel property.
            string sql = @"insert into GER_IMPRESSORA 
                                    (EMPRESA, REVENDA, IMPRESSORA, DES_IMPRESSORA, COMANDO, IMPRESSORA_ETIQUETA, COMANDO_CORTE, NRO_VIAS_ROMANEIO, PORTA_COMUNICACAO, QUALIDADE_IMPRESSAO, IP_APLICATIVO, DATA_KEEP_ALIVE, IMPRIMIR_PDF)
                                values
                                    (:Empresa, :Revenda, :Impressora, :DesImpressora, :Comando, :ImpressoraEtiqueta, :ComandoCorte, :NroViasRomaneio, :PortaComunicacao, :QualidadeImpressao, :IpAplicativo, :DataKeepAlive, :ImprimirPdf)";

            DbContext.Execute(sql, model);

            // For an insert the same model is logged as both the before and the after state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "GER_IMPRESSORA", $"{model.Empresa}-{model.Revenda}-{model.Impressora}", model, model);
        }

        public void PutIpAplicativoGerImpressora(GerImpressoraConfigAppRomaneioModel model)
        {
            // The old IP_APLICATIVO is read before the update so the log can store both the old
            // and the new value.
            var antes = DbContext.Obter<GerImpressoraConfigAppRomaneioModel>("select IP_APLICATIVO as IpAplicativo from GER_IMPRESSORA where EMPRESA = :Empresa and REVENDA = :Revenda and IMPRESSORA = :Impressora", new
            {
                model.Empresa,
                model.Revenda,
                model.Impressora
            });

            string sql = @"update GER_IMPRESSORA set
                                    IP_APLICATIVO = :IpAplicativo
                                where
                                     EMPRESA = :Empresa and
                                     REVENDA = :Revenda and
                                     IMPRESSORA = :Impressora";

            DbContext.Execute(sql, model);

            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "GER_IMPRESSORA", $"{model.Empresa}-{model.Revenda}-{model.Impressora}", antes, model);
        }

        public bool ImprimirPdf(int empresa, int revenda, int impressora)
        {
            string sql = @"SELECT IMPRIMIR_PDF FROM GER_IMPRESSORA 
                                 where
                                     EMPRESA = :empresa and
                                     REVENDA = :revenda and
                                     IMPRESSORA = :impressora";
            // A missing row or a null IMPRIMIR_PDF counts as 'N'; only 'S' returns true.
            return DbContext.ObterScalar<Char?>(sql, new { empresa, revenda, impressora }).GetValueOrDefault('N') == 'S';
        }

        public void PutDataKeepAliveGerImpressora(GerImpressoraConfiggAppBaseModel model)
        {
            // The old date is aliased as UltimoAcesso so it fills the same model property the
            // update binds from, keeping the logged before and after states comparable.
            var antes = DbContext.Obter<GerImpressoraConfiggAppBaseModel>("select DATA_KEEP_ALIVE as UltimoAcesso from GER_IMPRESSORA where EMPRESA = :Empresa and REVENDA = :Revenda and IMPRESSORA = :Impressora", new
            {
                model.Empresa,
                model.Revenda,
                model.Impressora
            });

            string sql = @"update GER_IMPRESSORA set
                                    DATA_KEEP_ALIVE = :UltimoAcesso
                                where
                                     EMPRESA = :Empresa and
                                     REVENDA = :Revenda and
                                     IMPRESSORA = :Impressora";

            DbContext.Execute(sql, model);

            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "GER_IMPRESSORA", $"{model.Empresa}-{model.Revenda}-{model.Impressora}", antes, model);
        }

        public string PutTimerRomaneio(GerImpressoraTimerRomaneioModel model)
        {
            // Matches by IP_APLICATIVO only, so every printer registered under that IP receives
            // the same timer and alive window.
            string sql = @"update GER_IMPRESSORA set
                                    TIMER_ROMANEIO  = :TimerRomaneio,
                                    TIME_START_ALIVE = :TimeStartAlive,
                                    TIME_STOP_ALIVE = :TimeStopAlive
                                where
                                     IP_APLICATIVO = :IpAplicativo";
            DbContext.Execute(sql, model);

            // The message is chosen from the affected-row count of this second Execute call: any
            // count above zero gives the success text.
            if (DbContext.Execute(sql, model) > 0)
            {
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        public void PutGerImpressora(GerImpressoraModel model, int impressora)
        {
            // The current key comes from the impressora argument rather than model.Impressora,
            // because the update can change IMPRESSORA itself; the old row is read before that
            // change.
            var antes = DbContext.Obter<GerImpressoraModel>(GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda and IMPRESSORA = :Impressora", new { model.Empresa, model.Revenda, impressora });

            // The old number is interpolated into the WHERE while :Impressora in SET takes the
            // model's number, so impressora 3 with model.Impressora 5 renumbers printer 3 to 5.
            string sql =
                $@"update GER_IMPRESSORA set
                                    IMPRESSORA = :Impressora,
                                    DES_IMPRESSORA = :DesImpressora,
                                    COMANDO = :Comando,
                                    IMPRESSORA_ETIQUETA = :ImpressoraEtiqueta,
                                    COMANDO_CORTE = :ComandoCorte,
                                    NRO_VIAS_ROMANEIO = :NroViasRomaneio,
                                    PORTA_COMUNICACAO = :PortaComunicacao,
                                    QUALIDADE_IMPRESSAO = :QualidadeImpressao,
                                    IP_APLICATIVO = :IpAplicativo, 
                                    IMPRIMIR_PDF = :ImprimirPdf
                                where
                                     EMPRESA = :Empresa and
                                     REVENDA = :Revenda and
                                     IMPRESSORA = {impressora}";
            DbContext.Execute(sql, model);

            // The log key uses model.Impressora, that is, the number after any renumbering.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "GER_IMPRESSORA", $"{model.Empresa}-{model.Revenda}-{model.Impressora}", antes, model);
        }

        public void DeleteGerImpressora(int empresa, int revenda, int impressora)
        {
            // The row is captured before the delete so the log keeps its last content, passed as
            // both the before and the after state.
            var antes = DbContext.Obter<GerImpressoraModel>(GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda and IMPRESSORA = :Impressora", new { empresa, revenda, impressora });

            string sql = @"delete from GER_IMPRESSORA 
                                where
                                     EMPRESA = :empresa and
                                     REVENDA = :revenda and
                                     IMPRESSORA = :impressora";
            DbContext.Execute(sql, new { empresa, revenda, impressora });

            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "GER_IMPRESSORA", $"{empresa}-{revenda}-{impressora}", antes, antes);
        }

        public bool VerificaBanco(int empresa, int revenda, int impressora)
        {
            string sql = GetSelectString() + @" where EMPRESA = :empresa and
                                                      REVENDA = :revenda and
                                                      IMPRESSORA = :impressora";

            // True when a row with the full key exists; a null result compares equal to default
            // and gives false.
            return DbContext.Obter<GerImpressoraModel>(sql, new { empresa, revenda, impressora }) != default;
        }

        public List<QualidadeImpressao> ListaQualidadeImpressao()
        {
            // A fixed list pairing quality codes 0 to 4 with labels from "Baixa" to "Altíssima",
            // built without database access.
            return new List<QualidadeImpressao>()
            {
                new QualidadeImpressao(0, "Baixa"),
                new QualidadeImpressao(1, "Média"),
                new QualidadeImpressao(2, "Normal"),
                new QualidadeImpressao(3, "Alta"),
                new QualidadeImpressao(4, "Altíssima")
            };
        }
    }
}
