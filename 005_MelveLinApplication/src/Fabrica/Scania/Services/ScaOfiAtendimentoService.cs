/*
 * Passes ScaOfiAtendimento reads, writes and deletes straight to ScaOfiAtendimentoModulo,
 * forwarding an optional IDbTransaction on each call so the work can share a caller's transaction.
 * Besides the keyed record methods, it reads and updates the tagId and nroOs stored against an
 * empresa, revenda and contato.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaOfiAtendimentoService : BaseModulo
    {
        private readonly ScaOfiAtendimentoModulo scaOfiAtendimentoBDModulo;

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public ScaOfiAtendimentoService() : this(null) { }

        public ScaOfiAtendimentoService(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // Receives the raw dbContext argument rather than base.DbContext, so when the
            // parameterless constructor is used the module gets null.
            this.scaOfiAtendimentoBDModulo = new ScaOfiAtendimentoModulo(dbContext);
        }

        public List<ScaOfiAtendimentoModel> ObterListaScaOfiAtendimento(IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.ObterListaScaOfiAtendimento(transaction);
        }

        public ScaOfiAtendimentoModel ObterRegistroScaOfiAtendimento(ScaOfiAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.ObterRegistroScaOfiAtendimento(identificadorRegistro, transaction);
        }
        /// <summary>
        /// Gives a second lookup path that finds the record by empresa, revenda and workorderId
        /// instead of a base model.
        /// </summary>
        public ScaOfiAtendimentoModel ObterRegistroScaOfiAtendimento(int empresa, int revenda, string workorderId, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.ObterRegistroScaOfiAtendimento(empresa, revenda, workorderId, transaction);
        }
        public string CriaRegistroScaOfiAtendimento(ScaOfiAtendimentoModel registro, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.CriaRegistroScaOfiAtendimento(registro, transaction);
        }

        public string AlteraRegistroScaOfiAtendimento(ScaOfiAtendimentoModel registro, ScaOfiAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.AlteraRegistroScaOfiAtendimento(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion uses SeqAtendimento alone as the key.
        /// </summary>
        public string ExcluiRegistroScaOfiAtendimento(long SeqAtendimento, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.ExcluiRegistroScaOfiAtendimento(SeqAtendimento, transaction);
        }

        /// <summary>
        /// Writes tagId and nroOs for the record matched by empresa, revenda and contato.
        /// ObterTagIdScaOfiAtendimento reads the tag back using the same three keys.
        /// </summary>
        public string AtualizaTagIdNroOs(int empresa, int revenda, long contato, string tagId, int nroOs, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.AtualizaTagIdNroOs(empresa, revenda, contato, tagId, nroOs, transaction);
        }

        public string ObterTagIdScaOfiAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return scaOfiAtendimentoBDModulo.ObterTagIdScaOfiAtendimento(empresa, revenda, contato, transaction);
        }
    }
}
