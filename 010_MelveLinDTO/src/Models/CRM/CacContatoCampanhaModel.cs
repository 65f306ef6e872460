/*
 * The field set for a contact tied to a Campanha. Its non-nullable numbers read 0 when unset, and
 * DataContato reads DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoCampanhaModel
    {
        public DateTime DataContato { get; set; }
        public string Origem { get; set; }
        public int TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public int Campanha { get; set; }
        public int ContatoReparoPend { get; set; }
        public int EmpresaReparoPend { get; set; }
        public int RevendaReparoPend { get; set; }
        /// <summary>
        /// Contato is an int here, unlike the long in CacContatoTestDriveModel and others, so
        /// values above int.MaxValue do not fit.
        /// </summary>
        public int Contato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DesContato { get; set; }
        /// <summary>
        /// TipoContato, SubTipoContato, OrigemTrafego and FormaContato are the only nullable
        /// fields, so only they can be null.
        /// </summary>
        public long? TipoContato { get; set; }
        public long? SubTipoContato { get; set; }
        public int? OrigemTrafego { get; set; }
        public int AnoAgendamento { get; set; }
        public int MesAgendamento { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public string Situacao { get; set; }
        public string AtivoPassivo { get; set; }
        public string FormaCadastro { get; set; }
        public int UsuarioEncaminhadoOriginal { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public int UsuarioAbriu { get; set; }
        public int? FormaContato { get; set; }
    }
}
