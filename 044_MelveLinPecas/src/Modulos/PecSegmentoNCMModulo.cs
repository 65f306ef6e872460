/*
 * Reads and maintains rows of PEC_SEGMENTO_NCM, each pairing a numeric code with a description,
 * and builds a selection list over the same table. The query methods start from GetSelect and
 * append their own where or order clause, so the column aliases there are what the model binds to.
 * Insert, update and delete each call GravaLogAlteracao after their statement runs. Update and
 * delete first read the current row by code, so the log receives the state before the change.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Utils.Extensions;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecSegmentoNCMModulo : BaseModulo
    {
        /// <summary>
        /// Its GravaLogAlteracao records the insert, update and delete below; one instance serves
        /// every call on this module.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Base select without a where clause; callers must append their filter or ordering with a
        /// leading space, as each caller here does.
        /// </summary>
        string GetSelect()
        {
            return @"select COD_SEGMENTO_NCM as CodSegmentoNCM,
                             DESCRICAO_SEGMENTO_NCM as DescricaoSegmentoNCM
                        from PEC_SEGMENTO_NCM";
        }

        public List<PecSegmentoNCMModel> GetPecSegmentoNCM()
        {
            var sql = GetSelect();

            sql += " order by COD_SEGMENTO_NCM";

            var retorno = DbContext.ObterLista<PecSegmentoNCMModel>(sql);

            return retorno;
        }

        /// <summary>
        /// Returns true only when one row has both this code and exactly this description; a
        /// matching code with another description gives false.
        /// </summary>
        public bool VerificaBanco(int codSegmentoNCM, string descricaoSegmentoNCM)
        {

            var sql = GetSelect() +
                @$" where COD_SEGMENTO_NCM = {codSegmentoNCM} and DESCRICAO_SEGMENTO_NCM = :descricaoSegmentoNCM";

            var retorno = DbContext.Obter<PecSegmentoNCMModel>(sql, new { descricaoSegmentoNCM }) != null ? true : false;

            return retorno;
        }

        public void PostPecSegmentoNCM(PecSegmentoNCMModel model)
        {
            var insert = @"insert into PEC_SEGMENTO_NCM
                                 ( COD_SEGMENTO_NCM, DESCRICAO_SEGMENTO_NCM)
                                values (:CodSegmentoNCM, :DescricaoSegmentoNCM )";

            DbContext.Execute(insert, model);

            // The same model is passed as both before and after values, since an insert has no
            // prior state; "I" marks the operation here, as "A" and "E" do below.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "PEC_SEGMENTO_NCM", model.CodSegmentoNCM.ToString(), model, model);
        }


        public void PutPecSegmentoNCM(PecSegmentoNCMModel model, int codSegmentoNCM, string descricaoSegmentoNCM)
        {
            // Read by code only and before the update runs, so antigo holds the description as it
            // was; reading afterwards would log the new value twice.
            PecSegmentoNCMModel antigo = DbContext.Obter<PecSegmentoNCMModel>(GetSelect() +
                                                                            @$" where COD_SEGMENTO_NCM = {codSegmentoNCM}");
               
            // The code stays fixed and only the description changes, and only on the row whose
            // description still equals the one the caller sent; if the stored description differs,
            // no row is updated.
            var update = @$"update PEC_SEGMENTO_NCM set
                                 DESCRICAO_SEGMENTO_NCM = :DescricaoSegmentoNCM
                                where
                                 COD_SEGMENTO_NCM = {codSegmentoNCM} and
                                 DESCRICAO_SEGMENTO_NCM = :descricaoOriginal";



            DbContext.Execute(update, parameters: new { model.DescricaoSegmentoNCM, descricaoOriginal = descricaoSegmentoNCM });

            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "PEC_SEGMENTO_NCM", model.CodSegmentoNCM.ToString(), antigo, model);
        }

        public void DeletePecSegmentoNCM(int codSegmentoNCM, string descricaoSegmentoNCM)
        {
            PecSegmentoNCMModel antigo = DbContext.Obter<PecSegmentoNCMModel>(GetSelect() +
                                                                            $" where COD_SEGMENTO_NCM = {codSegmentoNCM}");

            var delete = @$" delete from PEC_SEGMENTO_NCM 
                            where
                             COD_SEGMENTO_NCM = {codSegmentoNCM} and
                             DESCRICAO_SEGMENTO_NCM = :descricaoSegmentoNCM";


            DbContext.Execute(delete, new { descricaoSegmentoNCM });

            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "PEC_SEGMENTO_NCM", codSegmentoNCM.ToString(), antigo, antigo);
        }

        public SelRegistro SelRegistroSegmentoNCM(SelRegistroSegmentoNCMRequest pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro registro = new SelRegistro();

            registro.fCampoChave = "Código";
            registro.fCampoDescricao = "Descrição";
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.Colunas = new string[] { "Código", "Descrição" };
            registro.fCommandText = @"SELECT COD_SEGMENTO_NCM,
                                               DESCRICAO_SEGMENTO_NCM
                                          FROM PEC_SEGMENTO_NCM ";
            registro.fIndice = 0;
            registro.fMultiplaEscolha = multiplaEscolha;
            registro.fSelecionados = pFiltro.Selecionados;

            registro.execute();

            return registro;
        }

    }
}
