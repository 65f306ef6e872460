namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Screens whose change log (GravaLogAlteracao) is written with the screen's code in place of
    /// the store, as OfiMntDefeitoModulo does for the defects register.
    /// </summary>
    public enum IntegraTelasLog
    {
        // codes made out: no file shows them; set to the database's values
        OFI_DEFEITOS = 1
    }
}
