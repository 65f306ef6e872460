/*
 * Keeps image content as text in PEC_FOTO_IMAGEM, tied by photo id to a PEC_FOTO_CAPA row. Gravar
 * takes the next ID_IMAGEM and inserts the request's image text. Inserir refuses when no cover row
 * exists, so the cover must be saved first, possibly earlier in the same transaction. Excluir
 * looks the row up by photo id to obtain both keys for its delete. ObterImagem finds the image for
 * a public stock item through PEC_FOTO_PECA and returns it resized.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Pecas.Modulos
{
    public class PecFotoImagemModulo : BaseModulo
    {
        public PecFotoImagemModulo() : base() { }

        public PecFotoImagemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Obtém o próximo identificador de ID de imagem válido (++max) ou 1, caso não haja nenhuma imagem cadastrada.
        /// </summary>
        private long ObtemProximoIdValido(IDbTransaction? transaction = null)
            => DbContext.ObterScalar<long?>("select max(ID_IMAGEM) from PEC_FOTO_IMAGEM", transaction: transaction) + 1 ?? 1;

        /// <summary>
        /// Only the database row is removed; no file is involved here.
        /// </summary>
        public void Apagar(PecFotoPecaRequestModel dadosPecaFoto, IDbTransaction? transaction = null)
        {
            Excluir(dadosPecaFoto.Foto.IdFoto, transaction);
        }

        public void Excluir(long idFoto, IDbTransaction? transaction = null)
        {
            string strExcluir = @"delete from
                            PEC_FOTO_IMAGEM
                        where
                            ID_IMAGEM = :IdImagem
                            and ID_FOTO = :IdFoto";

            // When no row exists for the photo id, nothing is deleted and no error is raised.
            PecFotoImagemModel modelExcluir = Obter(idFoto, transaction);// Precisa dos dois campos quando for Deletar

            try
            {
                if (modelExcluir != null)
                    DbContext.Execute(strExcluir, modelExcluir, transaction);
            }
            catch (Exception ex) // Tratamento já efetuado em camadas abaixo
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }
        }

        /// <summary>
        /// The filter is on ID_FOTO only, so the lookup is by photo rather than by image id, and
        /// the result is null when no row matches.
        /// </summary>
        public PecFotoImagemModel Obter(long idFoto, IDbTransaction? transaction = null)
        {
            string strSelect = @"select
                            IMAGEM Imagem,
                            ID_FOTO IdFoto,
                            ID_IMAGEM IdImagem
                        from
                            PEC_FOTO_IMAGEM
                        where
                            ID_FOTO = :IdFoto";

            return DbContext.Obter<PecFotoImagemModel>(strSelect, new { IdFoto = idFoto }, transaction: transaction);
        }

        public long Gravar(PecFotoPostRequestModel dadosPecFoto, long idFoto, IDbTransaction? transaction = null)
        {
            // The id is max(ID_IMAGEM)+1, or 1 on an empty table; for example, max 7 gives 8.
            long idImagem = ObtemProximoIdValido(transaction);

            PecFotoImagemModel model = new PecFotoImagemModel
            {
                IdImagem = idImagem,
                IdFoto = idFoto,
                Imagem = dadosPecFoto.Imagem
            };

            Inserir(model, transaction);

            return idImagem;
        }

        /// <summary>
        /// The cover lookup uses the same transaction, so a cover inserted earlier in it is found.
        /// The image text is sent as a CLOB parameter, a null image is stored as an empty string,
        /// and the id passed in is returned.
        /// </summary>
        public long Inserir(PecFotoImagemModel fotoImagem, IDbTransaction transaction = null)
        {
            var moduloFotoCapa = new PecFotoCapaModulo(DbContext);
            if (moduloFotoCapa.Obter(fotoImagem.IdFoto, transaction) == null)
                throw new BeltaroException("Não há registros associados ao identificador 'IdFoto' fornecido.", string.Empty, new StackTrace(true));

            const string strInsert = @"insert into PEC_FOTO_IMAGEM(ID_IMAGEM, ID_FOTO, IMAGEM)
                        values(:IdImagem, :IdFoto, :Imagem)";

            try
            {
                DbContext.Execute(strInsert, new
                {
                    fotoImagem.IdImagem,
                    fotoImagem.IdFoto,
                    Imagem = new DbContextClobParameter(fotoImagem.Imagem ?? "")
                }, transaction);
            }
            catch (Exception ex) // Tratamento já efetuado em camadas abaixo
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }

            return fotoImagem.IdImagem;
        }

        /// <summary>
        /// Width and height default to 87. The result is null when no image text is found;
        /// otherwise the stored text goes to RedimensionarImagem with the requested size.
        /// </summary>
        public byte[] ObterImagem(string itemEstoquePublico, int width = 87, int height = 87)
        {
           //Trazer imagem da peeca em bytes para apresentar no cadastro de pecas
            byte[] imagem = null;
            string strBuscaFotoCapa = @"SELECT IMG.IMAGEM IMAGEM 
                            FROM PEC_FOTO_PECA PFP
                            INNER JOIN PEC_FOTO_IMAGEM IMG ON(IMG.ID_FOTO = PFP.ID_FOTO)
                            WHERE PFP.ITEM_ESTOQUE_PUB = :itemEstoquePublico ";

            string imagemBase = DbContext.ObterScalar<string>(strBuscaFotoCapa, new { itemEstoquePublico = itemEstoquePublico });
            if (!string.IsNullOrEmpty(imagemBase))
            {
                imagem = Infra.Utils.CNPUtilsInfra.RedimensionarImagem(imagemBase, width, height, true);
            }

            return imagem;
        }
    }
}
