/*
 * Stores cover photos as a PEC_FOTO_CAPA row with a relative path, plus the image file under the
 * revenda's DirImagemItem directory. Gravar decodes the base64 text, validates the image type and
 * reserves id max+1. It then checks that the target path stays inside the ITEM folder, inserts the
 * row and finally writes the file, removing the row again if the write fails. Apagar deletes the
 * file when its path resolves inside the base directory, then deletes the row. CaminhoDentroDaBase
 * guards both file operations against relative paths that leave the base.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace MelveLin.Pecas.Modulos
{
    public class PecFotoCapaModulo : BaseModulo
    {
        public PecFotoCapaModulo() : base() { }

        public PecFotoCapaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public const int CodigoStatusWarning = 412;

        /// <summary>
        /// Obtém o próximo identificador de ID de imagem válido (++max) ou 1, caso não haja nenhuma imagem cadastrada.
        /// </summary>
        private long ObtemProximoIdValido(IDbTransaction? transaction = null)
            => DbContext.ObterScalar<long?>("select max(ID_FOTO) from PEC_FOTO_CAPA", transaction: transaction) + 1 ?? 1;


        /// <summary>
        /// Returns null when no row has the id, and both Apagar and Inserir rely on that null.
        /// </summary>
        public PecFotoCapaModel Obter(long idFoto, IDbTransaction? transaction = null)
        {
            string strConsulta = @"select
                            ID_FOTO IdFoto,
	                        CAMINHO_ARQUIVO CaminhoArquivo,
	                        DATA_INCLUSAO DataInclusao,
	                        URL_WEB UrlWeb
                        from
	                        PEC_FOTO_CAPA
                        where
                            ID_FOTO = :IdFoto";
            var retorno = DbContext.Obter<PecFotoCapaModel>(strConsulta, new { IdFoto = idFoto }, transaction: transaction);

            return retorno;
        }

        public void Apagar(PecFotoPecaRequestModel dadosPecFoto, IDbTransaction? transaction = null)
        {
            PecFotoPecaBaseModel fotoModel = dadosPecFoto.Foto;
            // The revenda module supplies DirImagemItem, the base directory to which the stored
            // relative CaminhoArquivo is appended.
            var revModulo = new GerRevendaModulo(fotoModel.Empresa, dadosPecFoto.Revenda);

            try
            {
                //Obter a foto relativa ao ID enviado.
                PecFotoCapaModel model_foto = Obter(fotoModel.IdFoto, transaction);
                // For an unknown id nothing happens: no file is touched, no row is deleted and no
                // error is raised.
                if (model_foto != null)
                {
                    //Finalmente, apaga a foto relativa aquele ID e próximo bloco de instruções, caso exista, quando houver sucesso.
                    string caminhoFileSystem = revModulo.DirImagemItem + model_foto.CaminhoArquivo;
                    // The file is removed only when the combined path stays inside DirImagemItem
                    // and exists; a missing file does not stop the row deletion below.
                    if (CaminhoDentroDaBase(revModulo.DirImagemItem, caminhoFileSystem) && File.Exists(caminhoFileSystem))
                        File.Delete(caminhoFileSystem);

                    Excluir(fotoModel.IdFoto, transaction);
                }

            }
            catch (Exception ex)
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }
        }

        /// <summary>
        /// Deletes by id without checking that a row existed. It is used by Apagar, and by Gravar
        /// to undo its insert when the file write fails.
        /// </summary>
        public void Excluir(long idFoto, IDbTransaction transaction = null)
        {
            string strExcluir = "delete from PEC_FOTO_CAPA where ID_FOTO = :IdFoto";

            try
            {
                DbContext.Execute(strExcluir, new { IdFoto = idFoto }, transaction);
            }
            catch (Exception ex) // Tratamento já efetuado em camadas abaixo
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }
        }

        public long Gravar(PecFotoPostRequestModel dadosPecFoto, IDbTransaction transaction = null)
        {
            if (string.IsNullOrEmpty(dadosPecFoto.Imagem))
                throw new BeltaroException("É necessário informar uma foto. Caso não queira informar utilize o botão Cancelar.", null, null, messageDisplayType: CodigoStatusWarning);

            // Text that is not valid base64 throws FormatException here. This happens outside the
            // try below, so that exception is not wrapped.
            var fotoBytes = Convert.FromBase64String(dadosPecFoto.Imagem);

            // ImagemValida also yields the extension that becomes the file suffix.
            if (!CNPUtils.ImagemValida(fotoBytes, out string extensao))
                throw new BeltaroException("A Imagem não está em um formato válido.", null, null, messageDisplayType: CodigoStatusWarning);

            // The id is reserved before the try, and Inserir recomputes max+1 and refuses any
            // mismatch.
            long idFoto = ObtemProximoIdValido(transaction);

            try
            {
                // ItemEstoquePub becomes a folder under ITEM/. For example, "../x" resolves to
                // DirImagemItem/x/15.<extensao>, which does not start with DirImagemItem/ITEM/, so
                // the check below rejects it.
                string caminhoWeb = $@"ITEM/" + dadosPecFoto.ItemEstoquePub + "/";
                GerRevendaModulo modulo_rev = new GerRevendaModulo(dadosPecFoto.Empresa, dadosPecFoto.Revenda);
                string nome_arquivo = $"{ idFoto}.{extensao}";

                if (!CaminhoDentroDaBase($@"{modulo_rev.DirImagemItem}ITEM/", $@"{modulo_rev.DirImagemItem}{caminhoWeb}{nome_arquivo}"))
                    throw new BeltaroException("O item informado não é válido.", null, null, messageDisplayType: CodigoStatusWarning);

                var modelInserir = new PecFotoCapaModel
                {
                    IdFoto = idFoto,
                    CaminhoArquivo = caminhoWeb + nome_arquivo
                };

                // Inserir rechecks that idFoto is still max+1, which catches another writer that
                // took the id after line 400.
                // The row goes in before the file is written, so a second upload with the same id
                // fails here and does not replace the file.
                Inserir(modelInserir, transaction);

                //tratamento para salvar no sistema de arquivos, caso tenha controlado
                try
                {
                    // The item's folder is created on its first upload, and CreateDirectory also
                    // builds any missing parent folders.
                    string testePath = $@"{modulo_rev.DirImagemItem}{caminhoWeb}";
                    if (!Directory.Exists(testePath))
                        Directory.CreateDirectory(testePath);

                    // An IO failure removes the row again and is raised, so no row is left without
                    // a file on disk.
                    File.WriteAllBytes(testePath + nome_arquivo, fotoBytes);
                }
                catch (Exception)
                {
                    Excluir(idFoto, transaction);
                    // The bare throw keeps the original IO exception, which the outer catch then
                    // wraps.
                    throw;
                }

            }
            catch (Exception ex) // Tratamento já efetuado em camadas abaixo
            {
                // BeltaroException raised by the path check or by Inserir passes through
                // unchanged; anything else is wrapped.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }
            return idFoto;
        }

        /// <summary>
        /// Both paths go through Path.GetFullPath so ".." segments collapse before the comparison.
        /// The base gets a trailing separator so that a sibling such as "/img/ITEM2" does not count
        /// as inside "/img/ITEM". An empty base means the current directory, and the ordinal
        /// comparison requires the case to match exactly.
        /// </summary>
        private static bool CaminhoDentroDaBase(string diretorioBase, string caminhoArquivo)
        {
            string baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(diretorioBase) ? "." : diretorioBase);
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar))
                baseCompleta += Path.DirectorySeparatorChar;
            return Path.GetFullPath(caminhoArquivo).StartsWith(baseCompleta, StringComparison.Ordinal);
        }

        public void Inserir(PecFotoCapaModel fotoCapa, IDbTransaction transaction = null)
        {
            // ObtemProximoIdValido gives max(ID_FOTO)+1, or 1 on an empty table because a null max
            // makes the sum null. For example, max 14 requires IdFoto 15, and any other value,
            // including a stale one, is refused.
            if (fotoCapa.IdFoto != ObtemProximoIdValido(transaction))
            {
                throw new BeltaroException("Identificador 'IdFoto' parece não ter sido inicializado.", string.Empty, new StackTrace(true));
            }
            else
            {
                if (Obter(fotoCapa.IdFoto, transaction) != null)
                    throw new BeltaroException("Já existe um registro associado ao Identificador 'IdFoto' fornecido.", string.Empty, new StackTrace(true));
            }

            // DataInclusao and UrlWeb are taken from the model as they are; Gravar leaves both
            // unset.
            const string strInsert = @"insert into PEC_FOTO_CAPA(ID_FOTO, CAMINHO_ARQUIVO, DATA_INCLUSAO, URL_WEB)
                                values (:IdFoto, :CaminhoArquivo, :DataInclusao, :UrlWeb)";

            try
            {
                DbContext.Execute(strInsert, fotoCapa, transaction);

            }
            catch (Exception ex) // Tratamento já efetuado em camadas abaixo
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true));
            }
        }
    }
}
