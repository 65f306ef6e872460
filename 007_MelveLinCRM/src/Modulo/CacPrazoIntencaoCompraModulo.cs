/*
 * Manages purchase-intention deadline rows in CAC_PRAZO_INTENCAO_COMPRA, each keyed by company,
 * dealer and a string deadline code. Reads, existence checks, insert, update and delete all filter
 * by company and dealer, and every change ends with a call to GravaLogAlteracao using the key
 * formatted as company-dealer-code. Update and delete fetch the current row first, so the before
 * object reflects the row as it stood. SelRegistroPrazoIntCompra configures a SelRegistro with the
 * same table's code and description and runs it for a selection list.
 */
using System.Linq;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class CacPrazoIntencaoCompraModulo : BaseModulo
    {
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Column aliases match CacPrazoIntencaoCompraModel property names so rows map by name; the
        /// trailing space lets a where clause be appended.
        /// </summary>
        static string GetSelectString()
        {
            return @"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            PRAZO_INTENCAO_COMPRA as PrazoIntencaoCompra,
                            DESCRICAO as Descricao
                       from CAC_PRAZO_INTENCAO_COMPRA ";
        }

        public CacPrazoIntencaoCompraModel[] GetPrazoIntencaoCompra(int empresa, int revenda)
        {
            var sql = $"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} order by PRAZO_INTENCAO_COMPRA";
            return DbContext.ObterLista<CacPrazoIntencaoCompraModel>(sql).ToArray();
        }

        public void PostPrazoIntencaoCompra(CacPrazoIntencaoCompraModel prazo)
        {
            const string sqlInsert = @"insert into CAC_PRAZO_INTENCAO_COMPRA 
                                        ( EMPRESA , REVENDA , PRAZO_INTENCAO_COMPRA , DESCRICAO ) values (:Empresa, :Revenda, :PrazoIntencaoCompra, :Descricao)";
            DbContext.Execute(sqlInsert, prazo);
            // Key string joins the three key parts with hyphens, e.g. company 1, dealer 2, code
            // "30" gives "1-2-30"; the new model is passed as both before and after.
            _funcoesGerais.GravaLogAlteracao(prazo.Empresa, prazo.Revenda, "I", "CAC_PRAZO_INTENCAO_COMPRA",
              $"{prazo.Empresa}-{prazo.Revenda}-{prazo.PrazoIntencaoCompra}", prazo, prazo);
        }

        public bool VerificaBanco(int empresa, int revenda,string prazo)
        {
            var sql = $"select 1 from CAC_PRAZO_INTENCAO_COMPRA where EMPRESA = {empresa} and REVENDA = {revenda} and PRAZO_INTENCAO_COMPRA = :Prazo";

            // The deadline code is a string and is bound as :Prazo; the result is true only when
            // the scalar equals 1.
            return DbContext.ObterScalar<int>(sql, new { Prazo = prazo }) == 1;
        }

        public void PutPPrazoIntencaoCompra(CacPrazoIntencaoCompraModel prazo, string prazoIntencaoCompraAntigo)
        {
            // Fetched by the old code before the update, since the update may rename
            // PRAZO_INTENCAO_COMPRA and the row would then no longer match the old value.
            var prazoAnterior = DbContext.Obter<CacPrazoIntencaoCompraModel>($"{GetSelectString()} where EMPRESA = {prazo.Empresa} and REVENDA = {prazo.Revenda} and PRAZO_INTENCAO_COMPRA = :PrazoIntencaoCompraAntigo",
              new { PrazoIntencaoCompraAntigo = prazoIntencaoCompraAntigo });
            var sqlUpdate = @"update CAC_PRAZO_INTENCAO_COMPRA set
                                    PRAZO_INTENCAO_COMPRA = :PrazoIntencaoCompra,
                                    DESCRICAO = :Descricao
                                    where EMPRESA = :Empresa and 
                                          Revenda = :Revenda and
                                          PRAZO_INTENCAO_COMPRA = :PrazoIntencaoCompraAntigo";
            // An anonymous object is needed because the old code is not a model property; only the
            // code and description change, while company and dealer stay as the row filter.
            DbContext.Execute(sqlUpdate, new
            {
                prazo.PrazoIntencaoCompra,
                prazo.Descricao,
                prazo.Empresa,
                prazo.Revenda,
                PrazoIntencaoCompraAntigo = prazoIntencaoCompraAntigo
            });
            // The logged key uses the new code, while prazoAnterior still carries the old one.
            _funcoesGerais.GravaLogAlteracao(prazo.Empresa, prazo.Revenda, "A", "CAC_PRAZO_INTENCAO_COMPRA",
              $"{prazo.Empresa}-{prazo.Revenda}-{prazo.PrazoIntencaoCompra}", prazoAnterior, prazo);
        }

        public void DeletePrazoIntencaoCompra(int empresa, int revenda, string prazoIntencao)
        {
            // Read before deleting so the removed row can be passed to GravaLogAlteracao as both
            // before and after.
            var prazoAnterior = DbContext.Obter<CacPrazoIntencaoCompraModel>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and PRAZO_INTENCAO_COMPRA = :PrazoIntencao",
              new { PrazoIntencao = prazoIntencao });
            var sqlDelete = $"delete from CAC_PRAZO_INTENCAO_COMPRA where EMPRESA = {empresa} and REVENDA = {revenda} and PRAZO_INTENCAO_COMPRA = :PrazoIntencao";
            DbContext.Execute(sqlDelete, new { PrazoIntencao = prazoIntencao });

            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "CAC_PRAZO_INTENCAO_COMPRA",
              $"{empresa}-{revenda}-{prazoIntencao}", prazoAnterior, prazoAnterior);
        }

        /// <summary>
        /// Builds a SelRegistro whose query returns code and description for one company and
        /// dealer, and runs it before returning.
        /// </summary>
        public SelRegistro SelRegistroPrazoIntCompra(SelRegistroEmpRevModel request)
        {
            // Keys are strings, so fChaveTipoString is true; fields within a record are joined
            // with "." and records with ",".
            var retorno = new SelRegistro
            {
                fChaveTipoString = true,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Prazo",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Prazo","Descrição" },
                fCommandText = @"  SELECT  PRAZO_INTENCAO_COMPRA,
                                            DESCRICAO
                                    FROM    CAC_PRAZO_INTENCAO_COMPRA
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    ORDER   BY PRAZO_INTENCAO_COMPRA",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = request.Selecionados,
                Parameters = request
            };
            retorno.execute();
            return retorno;
        }
    }
}
