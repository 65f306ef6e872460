/*
 * Maintains the rows of PEC_FOTO_PECA that tie a photo id to a company and a stock item, through
 * the IMelveLinDbContext held by BaseModulo. Removal goes from Apagar to Excluir, and insertion
 * from Gravar to Inserir. In each pair the outer method only reshapes the request into the model
 * whose property names bind the SQL parameters. Both SQL methods run on the caller's transaction
 * when one is given and report database failures as BeltaroException.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.ExceptionManager;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Pecas.Modulos
{
    public class PecFotoPecaModulo : BaseModulo
    {
        /// <summary>
        /// Passes no context, so setting up DbContext is left to BaseModulo's parameterless
        /// constructor.
        /// </summary>
        public PecFotoPecaModulo() { }
        public PecFotoPecaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public void Apagar(PecFotoPecaRequestModel dadosPecFoto, IDbTransaction transaction = null)
        {
            // Only the nested Foto model is used; its IdFoto, Empresa and ItemEstoquePub
            // properties supply the delete's three parameters.
            Excluir(dadosPecFoto.Foto, transaction);
        }

        public void Excluir(PecFotoPecaBaseModel pecaFoto, IDbTransaction transaction = null)
        {
            try
            {
                // All three keys must match, so the statement deletes only the link between this
                // one photo and this one stock item of one company.
                string sql = @"delete from
                                    PEC_FOTO_PECA
                                where
                                    ID_FOTO = :IdFoto
                                    and EMPRESA = :Empresa
                                    and ITEM_ESTOQUE_PUB = :ItemEstoquePub";

                this.DbContext.Execute(sql, pecaFoto ,transaction);
            }
            catch (Exception ex)
            {
                // Exceptions already of type BeltaroException pass through unchanged; anything
                // else is wrapped with status 500, so callers see one exception type.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500, "");
            }
        }

        public void Gravar(PecFotoPostRequestModel dadosPecFoto, long idFoto, IDbTransaction transaction)
        {
            // Capa is not assigned here, so the insert writes whatever value the model's Capa
            // property holds by default.
            PecFotoPecaModel peca = new PecFotoPecaModel();
            peca.IdFoto = idFoto;
            peca.Empresa = dadosPecFoto.Empresa;
            peca.ItemEstoquePub = dadosPecFoto.ItemEstoquePub;
            
            Inserir(peca, transaction);           
        }

        public void Inserir(PecFotoPecaModel pecaFoto, IDbTransaction transaction)
        {
            // The :IdFoto, :Empresa, :ItemEstoquePub and :Capa parameters bind to the
            // PecFotoPecaModel properties of the same names.
            string sql = @"insert into PEC_FOTO_PECA(ID_FOTO, EMPRESA, ITEM_ESTOQUE_PUB, CAPA)
                        values(:IdFoto, :Empresa, :ItemEstoquePub, :Capa)";

            try
            {
                this.DbContext.Execute(sql, pecaFoto, transaction);
            }
            catch (Exception ex)
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500, "");
            }
        }
    }
}
