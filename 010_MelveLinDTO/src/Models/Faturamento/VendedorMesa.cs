/*
 * Models salespeople at service desks. A base type holds the company, revenda and salesperson
 * codes, and a derived type adds desk, name and contact-receiving fields. A separate flat type
 * holds one boolean per input of the salesperson maintenance screen.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System.ComponentModel.DataAnnotations;
    #endregion
    /// <summary>
    /// As with any int, Required here cannot reject 0. It only has an effect if the values arrive
    /// through binding that treats a missing value as invalid.
    /// </summary>
    public class FaaFatVendedorMesaBaseModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Vendedor { get; set; }
    }
    /// <summary>
    /// Inherits the three key codes. MesaAtendimento, RecebeContatos and NroContatos are nullable,
    /// so each can be absent independently.
    /// </summary>
    public class FaaFatVendedorMesaModel : FaaFatVendedorMesaBaseModel
    {
        public int? MesaAtendimento { get; set; }
        public string Nome { get; set; }
        public char? RecebeContatos { get; set; }
        public int? NroContatos { get; set; }
    }

    /// <summary>
    /// Campos visíveis na manutenção de vendedor
    /// </summary>
    public class InputVisiveisMntVendedorModel
    {
        /// <summary>
        /// Each flag is a bool that starts false, so in a new instance every input counts as not
        /// visible until code sets it to true. usuario is the only lower-case name in the set.
        /// </summary>
        public bool Codigo { get; set; }
        public bool usuario { get; set; }
        public bool RegioesDeAtuacao { get; set; }
        public bool DetalheAdiciona { get; set; }
        public bool TipoBox { get; set; }
        public bool Mobile { get; set; }
        public bool CentralTelefonicatxt { get; set; }
        public bool Objetivo { get; set; }
        public bool AceitaColaboracao { get; set; }
        public bool CentralTelefonica { get; set; }
        public bool Especialidade { get; set; }
        public bool MesNaoValidar { get; set; }
        public bool CenterBus { get; set; }
        public bool CodGM { get; set; }
        public bool CodRENNOTIA { get; set; }
        public bool CodVALVIVIA { get; set; }
        public bool CodVW { get; set; }
        public bool CodTrol { get; set; }
        public bool CodStar { get; set; }
        public bool CodFordFacil { get; set; }
        public bool CodFordAgenda { get; set; }
        public bool VendedorAgenda { get; set; }
        public bool VendedorAgendaTrol { get; set; }
        public bool CodigoCitroen { get; set; }
        public bool AgendaRenault { get; set; }
        public bool CRMFCA { get; set; }
        public bool ConsultorRecepcao { get; set; }
        public bool ConsultorEntrega { get; set; }
        public bool TSA21 { get; set; }
        public bool UsaLDV { get; set; }
        public bool CPFObrigatorio { get; set; }
        public bool EmailObrigatorio { get; set; }
        public bool UsaIntegracaoWMS { get; set; }
        public bool CodCitroenTordavik { get; set; }
        public bool UsaCheckLorneren { get; set; }
    }
}
