/*
 * Parameter sets for pending-repair contacts; the update set carries two keys, its own and a
 * ReparoPendente one, each made of Empresa, Revenda and a long Contato.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoReparoPendenteParametros
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public DateTime DataContato { get; set; }
        /// <summary>
        /// Nullable, so a call may give no user code; GravaProvidenciaItensExcluidos defaults to
        /// false.
        /// </summary>
        public int? CodigoUsuario { get; set; }
        public bool GravaProvidenciaItensExcluidos { get; set; }
    }

    public class CacContatoAtualizaReparoPendenteParametros
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int EmpresaReparoPendente { get; set; }
        public int RevendaReparoPendente { get; set; }
        public long ContatoReparoPendente { get; set; }
        public DateTime DataContato { get; set; }
        /// <summary>
        /// Chassi has no length limit in this model and is null unless set.
        /// </summary>
        public string Chassi { get; set; }
    }
}
