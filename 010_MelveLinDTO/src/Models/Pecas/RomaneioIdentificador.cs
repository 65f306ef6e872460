namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Identifies one packing list (romaneio) of an attendance contact, for printing it as PDF or
    /// queueing it again for the printer. Reimpressao marks a reprint of a list already printed.
    /// </summary>
    public class RomaneioIdentificador
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public long Romaneio { get; set; }
        public bool Reimpressao { get; set; }
    }
}
