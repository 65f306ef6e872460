/*
 * Reads and maintains PEC_EMBALAGEM packaging rows per company, with every query sharing the
 * column list from GetSelectString. The update locates the row by the old packaging ID, so the ID
 * itself can be changed. VerificaBanco tests whether a company/ID pair already exists. The
 * dropdown query lists the packagings not yet linked in FAT_DADOS_ADIC_EMBALAGEM for a given
 * dealer, contact and origin.
 */
using System.Collections.Generic;
using System.Linq;

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;

using MelveLin.ExceptionManager;

using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecEmbalagemModulo : BaseModulo
    {
        public List<PecEmbalagemModel> GetPecEmbalagem(int empresa)
        {
            string sql = GetSelectString() +
                @" where EMPRESA = :empresa order by EMPRESA, ID_EMBALAGEM";
            var result = DbContext.ObterLista<PecEmbalagemModel>(sql, new { empresa });

            return result;
        }
        private static string GetSelectString()
        {
            // The aliases match the model property names so rows map onto PecEmbalagemModel; the
            // string has no WHERE, so callers append their own filter and ordering.
            return
                 @"select 
                        EMPRESA as Empresa,
                        ID_EMBALAGEM as IdEmbalagem,
                        DES_EMBALAGE as DesEmbalagem,
                        PESO_EMBALAGEM as PesoEmbalagem,
                        ALTURA_EMBALAGEM as AlturaEmbalagem,
                        LARGURA_EMBALAGEM as LarguraEmbalagem,
                        COMPRIMENTO_EMBALAGEM as ComprimentoEmbalagem,
                        TIPO_EMBALAGEM as TipoEmbalagem
                    from PEC_EMBALAGEM";
        }
        public void PostPecEmbalagem(PecEmbalagemModel model)
        {
            string sql = @"insert into PEC_EMBALAGEM
                                    (EMPRESA , ID_EMBALAGEM , DES_EMBALAGE , PESO_EMBALAGEM , ALTURA_EMBALAGEM , LARGURA_EMBALAGEM , COMPRIMENTO_EMBALAGEM , TIPO_EMBALAGEM)
                               values
                                    (:Empresa, :IdEmbalagem, :DesEmbalagem, :PesoEmbalagem, :AlturaEmbalagem, :LarguraEmbalagem, :ComprimentoEmbalagem, :TipoEmbalagem)";
            // The model's properties are bound by name to the colon-prefixed parameters in the
            // insert.
            DbContext.Execute(sql, model);
        }

        public void PutPecEmbalagem(PecEmbalagemModel model, int idEmbalagemAntigo)
        {
            string sql = @"update PEC_EMBALAGEM set
                                    ID_EMBALAGEM = :IdEmbalagem,
                                    DES_EMBALAGE = :DesEmbalagem,
                                    PESO_EMBALAGEM = :PesoEmbalagem,
                                    ALTURA_EMBALAGEM = :AlturaEmbalagem,
                                    LARGURA_EMBALAGEM = :LarguraEmbalagem,
                                    COMPRIMENTO_EMBALAGEM = :ComprimentoEmbalagem,
                                    TIPO_EMBALAGEM = :TipoEmbalagem
                                where
                                    EMPRESA = :Empresa and
                                    ID_EMBALAGEM = :IdEmbalagemAntigo";
            // An anonymous object is used because the old ID, which locates the row, travels
            // separately from the model that carries the new ID.
            DbContext.Execute(sql, new { model.IdEmbalagem, model.DesEmbalagem, model.PesoEmbalagem, model.AlturaEmbalagem, model.LarguraEmbalagem, model.ComprimentoEmbalagem, model.TipoEmbalagem, model.Empresa, idEmbalagemAntigo });
        }

        public void DeletePecEmbalagem(int empresa, int idEmbalagem)
        {
            string sql = @"delete from PEC_EMBALAGEM 
                                where
                                    EMPRESA = :empresa and
                                    ID_EMBALAGEM = :idEmbalagem";
            // Deletes whatever rows match both the company and the packaging ID.
            DbContext.Execute(sql, new { empresa, idEmbalagem });
        }
        public bool VerificaBanco(int empresa, int idEmbalagem)
        {
            var sqlVerifica = GetSelectString() + " WHERE EMPRESA = :empresa and ID_EMBALAGEM = :idEmbalagem";

            var result = DbContext.Obter<PecEmbalagemModel>(sqlVerifica, new { empresa, idEmbalagem });

            // Returns true when Obter yields a row for the company/ID pair and false when it
            // returns null.
            return result != null;
        }

        public List<PecEmbalagemModel> PecEmbalagemDropdown(DropownEmbalagemModel item)
        {
            // The origin value is derived from the dropdown request by SelPecaPaiOrigemModulo and
            // is bound as :origem in the subquery.
            var origem = SelPecaPaiOrigemModulo.TestaOrigem(item).RetornaOrigem();

            // The NOT IN subquery removes packagings already recorded for the same company,
            // dealer, contact and origin; :Empresa is bound once and used in both the outer and
            // inner query.
            string sqlConsultEmbalagem = $@" {GetSelectString()} where EMPRESA = :Empresa AND ID_EMBALAGEM 
                NOT IN (SELECT ID_EMBALAGEM from FAT_DADOS_ADIC_EMBALAGEM where EMPRESA = :Empresa AND REVENDA = :Revenda and CONTATO = :Contato
                AND ORIGEM = :origem) order by ID_EMBALAGEM";

            var ConsultaEmbalagemDropdown = DbContext.ObterLista<PecEmbalagemModel>(sqlConsultEmbalagem, new { item.Empresa, item.Revenda, item.Contato, origem });
            return ConsultaEmbalagemDropdown;
        }
    }
}
