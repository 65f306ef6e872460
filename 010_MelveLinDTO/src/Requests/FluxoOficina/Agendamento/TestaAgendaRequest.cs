/*
 * Defines the input, a record shape and the result of an agenda check, validated through
 * DataAnnotations. TestaAgendaRequest marks Empresa, Revenda, Contato and Usuario as Required. It
 * leaves the remaining identifiers, vehicle strings, question texts and flags optional through
 * nullable or reference types. AtendimentoAbertoModel bounds its numeric keys with Range and its
 * strings with MaxLength. TestaAgendaResult returns two booleans and an optional alert text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento
{
    public class TestaAgendaRequest
    {
        [Required]        public  int   Empresa                          { get; set; }
        [Required]        public  int   Revenda                          { get; set; }
        [Required]        public  int   Contato                          { get; set; }
        [Required]        public  int   Usuario                          { get; set; }
                          /// <summary>
                          /// Nullable ints, so an absent ContatoOrigem or Cliente is null rather
                          /// than 0.
                          /// </summary>
                          public  int?  ContatoOrigem                    { get; set; }
                          public  int?  Cliente                          { get; set; }
                          public  string Chassi                           { get; set; }
                          public  string Placa                            { get; set; }
                          public  string PerguntaEncerrarContatoRevisao   { get; set; }
        public string PerguntaVeiculoAgendado          { get; set; }
                          /// <summary>
                          /// Nullable bools give three states: true, false, or null when not sent.
                          /// </summary>
                          public  bool? ChamadaExterna                   { get; set; }
                          public  bool? MultiplaAgenda                   { get; set; }
    }

    public class AtendimentoAbertoModel
    {
        /// <summary>
        /// Range(0, 999999) accepts 0 through 999999; 1000000 has seven digits and fails, as does
        /// any negative value.
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
                          public int    Empresa            { get; set; }
        /// <summary>
        /// Range(0, 99) accepts at most two digits, so 100 fails.
        /// </summary>
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
                          public int    Revenda            { get; set; }
        /// <summary>
        /// The literal 9999999999 exceeds int, so this binds to the Range(double, double) overload.
        /// 9999999999 passes, while 10000000000 (eleven digits) fails.
        /// </summary>
        [Required, Range(0,9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")] 
                          public long   Contato            { get; set; }
        /// <summary>
        /// MaxLength(7) allows up to seven characters; a null Placa passes because MaxLength treats
        /// null as valid.
        /// </summary>
        [MaxLength(7)]    public string Placa              { get; set; }
        /// <summary>
        /// Required rejects null and, with default settings, empty or whitespace-only text;
        /// MaxLength(50) then caps the length.
        /// </summary>
        [Required]
        [MaxLength(50)]   public string Nome               { get; set; }
                          public DateTime? DtaAgendamento  { get; set; }
                          /// <summary>
                          /// Nullable char, so it is null when no situation is set.
                          /// </summary>
                          public char?  SituacaoAgendamento      { get; set; }
        /// <summary>
        /// MaxLength(2) allows at most two characters, and a null Status passes.
        /// </summary>
        [MaxLength(2)]    public string Status             { get; set; }
    }

    public class TestaAgendaResult
    {
        public bool FecharAgendaOficina { get; set; }
        public bool Result  { get; set; }
        public string MensagemAlerta { get; set; }
    }
}
