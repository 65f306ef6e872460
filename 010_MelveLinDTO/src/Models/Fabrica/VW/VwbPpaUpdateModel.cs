/*
 * Turns an edited PPA record and its stored key into one flat update object. The four key columns
 * from VwbPpaBaseModel go to the Original* properties, and every value the constructor lists, the
 * key columns included, comes from the full VwbPpaModel. Nothing but the constructor sets the
 * fields, so both sources must be complete when it runs.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class VwbPpaUpdateModel : VwbPpaModel
    {
        /// <summary>
        /// Where the row sits before the change; these differ from the plain key properties only
        /// when the key moves, for example OriginalMesRef 3 with MesRef 4.
        /// </summary>
        public int OriginalAnoRef { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalMesRef { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// registroOriginal is read first; a null argument throws NullReferenceException and yields
        /// no object.
        /// </summary>
        public VwbPpaUpdateModel(VwbPpaModel registroBase, VwbPpaBaseModel registroOriginal)
        {
            OriginalAnoRef = registroOriginal.AnoRef;
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalMesRef = registroOriginal.MesRef;
            OriginalRevenda = registroOriginal.Revenda;
            // From here every value comes from registroBase, in no fixed column order; the key
            // columns AnoRef, Empresa, MesRef and Revenda are copied among them, not from
            // registroOriginal.
            DtaTransmissao = registroBase.DtaTransmissao;
            DtaPreenchim = registroBase.DtaPreenchim;
            NomeRespons = registroBase.NomeRespons;
            AcessoriosCv = registroBase.AcessoriosCv;
            AcessoriosVl = registroBase.AcessoriosVl;
            AdmOutros = registroBase.AdmOutros;
            // New reference year, independent of OriginalAnoRef; equal values mean this part of
            // the key is unchanged.
            AnoRef = registroBase.AnoRef;
            BalcaoOficina = registroBase.BalcaoOficina;
            BalcaoVarejo = registroBase.BalcaoVarejo;
            Cli1BalcaoCv = registroBase.Cli1BalcaoCv;
            Cli1BalcaoVl = registroBase.Cli1BalcaoVl;
            ComprasEspec = registroBase.ComprasEspec;
            ConsumoCv = registroBase.ConsumoCv;
            ConsumoVl = registroBase.ConsumoVl;
            DemaisCliCv = registroBase.DemaisCliCv;
            DemaisCliVl = registroBase.DemaisCliVl;
            Empresa = registroBase.Empresa;
            Estoque3112 = registroBase.Estoque3112;
            Fabricantes = registroBase.Fabricantes;
            Frotista1Cv = registroBase.Frotista1Cv;
            Frotista1Vl = registroBase.Frotista1Vl;
            Frotista2Cv = registroBase.Frotista2Cv;
            Frotista2Vl = registroBase.Frotista2Vl;
            GarantiaCv = registroBase.GarantiaCv;
            GarantiaVl = registroBase.GarantiaVl;
            Gerentes = registroBase.Gerentes;
            Loj1PecasCv = registroBase.Loj1PecasCv;
            Loj1PecasVl = registroBase.Loj1PecasVl;
            LojaPecas = registroBase.LojaPecas;
            // Example: OriginalMesRef 3 and MesRef 4 describe a key change from month 3 to month
            // 4.
            MesRef = registroBase.MesRef;
            Mod1GovCv = registroBase.Mod1GovCv;
            Mod1GovVl = registroBase.Mod1GovVl;
            Mod2GovCv = registroBase.Mod2GovCv;
            Mod2GovVl = registroBase.Mod2GovVl;
            NumTransmissao = registroBase.NumTransmissao;
            Ofic1IndepCv = registroBase.Ofic1IndepCv;
            Ofic1IndepVl = registroBase.Ofic1IndepVl;
            OutraVendaCv = registroBase.OutraVendaCv;
            OutraVendaVl = registroBase.OutraVendaVl;
            OutrasCompras = registroBase.OutrasCompras;
            Outros3112 = registroBase.Outros3112;
            OutrosTe = registroBase.OutrosTe;
            OutrosTs = registroBase.OutrosTs;
            PecAces3112 = registroBase.PecAces3112;
            PecAcesOrig = registroBase.PecAcesOrig;
            PecAcesTe = registroBase.PecAcesTe;
            PecAcesTs = registroBase.PecAcesTs;
            Rede = registroBase.Rede;
            Rede1OutroCv = registroBase.Rede1OutroCv;
            Rede1OutroVl = registroBase.Rede1OutroVl;
            Revenda = registroBase.Revenda;
            Seguradora1Cv = registroBase.Seguradora1Cv;
            Seguradora1Vl = registroBase.Seguradora1Vl;
            Seguradora2Cv = registroBase.Seguradora2Cv;
            Seguradora2Vl = registroBase.Seguradora2Vl;
            // Totals such as TotGeral, TotGeralCv and TotGeralVl are copied as given, not
            // recomputed from the line values.
            TotGeral = registroBase.TotGeral;
            TotGeralCv = registroBase.TotGeralCv;
            TotGeralVl = registroBase.TotGeralVl;
            TotPecAceCv = registroBase.TotPecAceCv;
            TotPecAceVl = registroBase.TotPecAceVl;
            TotRedeTerc = registroBase.TotRedeTerc;
            VeicPasOfic = registroBase.VeicPasOfic;
            VeicVendidos = registroBase.VeicVendidos;
            VendaAcessorio = registroBase.VendaAcessorio;
            VendaAtacado = registroBase.VendaAtacado;
            VendaPendCv = registroBase.VendaPendCv;
            // A property added to VwbPpaModel needs a line here too, or the update carries its
            // default value.
            VendaPendVl = registroBase.VendaPendVl;
        }
    }
}
