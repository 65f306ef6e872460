/*
 * Reads, replaces and clears the binary column FOTO_CONSULTA_MULTAS on the VEI_AVALIACAO row keyed
 * by empresa and avaliacao. Uploads and deletes both go through GravaFoto, which runs one UPDATE
 * and raises a 412 error when no row matches. Reads fold a zero-length value into null.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;
using System.Diagnostics;
using System.IO;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Photo of the traffic fines consult attached to a vehicle appraisal (VEI_AVALIACAO.FOTO_CONSULTA_MULTAS).
    /// </summary>
    public class FaaVeiAvaliacaoFotoConsultaMultasModulo : BaseModulo
    {
        public FaaVeiAvaliacaoFotoConsultaMultasModulo() : this(null) { }

        public FaaVeiAvaliacaoFotoConsultaMultasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns the stored photo, or null when the appraisal has none.
        /// </summary>
        public byte[] GetFotoConsultaMultas(int empresa, int avaliacao)
        {
            const string sql = @" select FOTO_CONSULTA_MULTAS
                                    from VEI_AVALIACAO
                                   where EMPRESA = :Empresa
                                     and AVALIACAO = :Avaliacao ";

            var foto = DbContext.ObterScalar<byte[]>(sql, new { Empresa = empresa, Avaliacao = avaliacao });

            // A zero-length value is treated like a missing one, so callers only need to test for
            // null.
            return foto == null || foto.Length == 0 ? null : foto;
        }

        /// <summary>
        /// Stores the uploaded file as the appraisal's fines consult photo.
        /// </summary>
        public void UpdateFotoConsultaMultas(int empresa, int avaliacao, IFormFile formFile)
        {
            // Empty uploads are rejected before any database access. An empty file therefore
            // cannot blank the photo; the delete method is the only way to clear it.
            if (formFile == null || formFile.Length == 0)
                throw new BeltaroException("Nenhuma foto foi enviada!", new StackTrace(true), 412);

            byte[] foto;
            // The whole upload is buffered in memory. ToArray then makes a second copy, so peak
            // memory is about twice the file size.
            using (var memoria = new MemoryStream())
            {
                formFile.CopyTo(memoria);
                foto = memoria.ToArray();
            }

            GravaFoto(empresa, avaliacao, foto);
        }

        /// <summary>
        /// Clears the appraisal's fines consult photo.
        /// </summary>
        public void DeleteFotoConsultaMultas(int empresa, int avaliacao)
        {
            // Passing null writes SQL NULL, after which the read method returns null for this
            // appraisal.
            GravaFoto(empresa, avaliacao, null);
        }

        private void GravaFoto(int empresa, int avaliacao, byte[] foto)
        {
            const string sql = @" update VEI_AVALIACAO
                                     set FOTO_CONSULTA_MULTAS = :Foto
                                   where EMPRESA = :Empresa
                                     and AVALIACAO = :Avaliacao ";

            var parametros = new Dapper.DynamicParameters();
            // The binary type is set explicitly because a null foto carries no type the parameter
            // could be inferred from.
            parametros.Add("Foto", foto, System.Data.DbType.Binary);
            parametros.Add("Empresa", empresa);
            parametros.Add("Avaliacao", avaliacao);

            // Execute reports the number of affected rows. Zero means no appraisal has this
            // empresa and avaliacao, so delete raises the same 412 error as upload.
            if (DbContext.Execute(sql, parametros) == 0)
                throw new BeltaroException($"Avaliação {avaliacao} não encontrada!", new StackTrace(true), 412);
        }
    }
}
