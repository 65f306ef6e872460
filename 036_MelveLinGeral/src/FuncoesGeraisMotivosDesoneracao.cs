using MelveLin.Utils.Enums;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais
    {
        /// <summary>
        /// Reasons of ICMS exemption (motDesICMS of the NF-e) that each ICMS CST accepts: CST 20,
        /// 70 and 90 take 3, 9 and 12; CST 30 takes 6, 7 and 9; CST 40, 41 and 50 take 1, 3 to 11
        /// and 90. Other CSTs do not restrict the reason.
        /// </summary>
        private static readonly Dictionary<int, MotivoDesoneracaoEnum[]> MotivosPorCST = new Dictionary<int, MotivoDesoneracaoEnum[]>
        {
            { 20, new[] { MotivoDesoneracaoEnum.ProdAgropecuario, MotivoDesoneracaoEnum.Outros, MotivoDesoneracaoEnum.OrgaoFomentoEAgropecuario } },
            { 30, new[] { MotivoDesoneracaoEnum.UtilitariosAmazoniaELivreComercio, MotivoDesoneracaoEnum.Suframa, MotivoDesoneracaoEnum.Outros } },
            { 40, MotivosIsencao() },
            { 41, MotivosIsencao() },
            { 50, MotivosIsencao() },
            { 70, new[] { MotivoDesoneracaoEnum.ProdAgropecuario, MotivoDesoneracaoEnum.Outros, MotivoDesoneracaoEnum.OrgaoFomentoEAgropecuario } },
            { 90, new[] { MotivoDesoneracaoEnum.ProdAgropecuario, MotivoDesoneracaoEnum.Outros, MotivoDesoneracaoEnum.OrgaoFomentoEAgropecuario } },
        };

        private static MotivoDesoneracaoEnum[] MotivosIsencao()
        {
            return new[]
            {
                MotivoDesoneracaoEnum.Taxi, MotivoDesoneracaoEnum.ProdAgropecuario, MotivoDesoneracaoEnum.FrotistaLocadora,
                MotivoDesoneracaoEnum.DiplomaticoConsular, MotivoDesoneracaoEnum.UtilitariosAmazoniaELivreComercio,
                MotivoDesoneracaoEnum.Suframa, MotivoDesoneracaoEnum.VendaOrgaoPublico, MotivoDesoneracaoEnum.Outros,
                MotivoDesoneracaoEnum.DeficienteCondutor, MotivoDesoneracaoEnum.DeficienteNaoCondutor,
                MotivoDesoneracaoEnum.SolicitadoPeloFisco
            };
        }

        /// <summary>
        /// The exemption reasons that every given CST accepts (those in common). CSTs that do not
        /// restrict the reason are left out; an empty list means any reason is accepted.
        /// The CST may come with its origin digit (e.g. 040): only the last two digits count.
        /// </summary>
        public static List<MotivoDesoneracaoEnum> MotivosCoincidentesCSTs(List<int> CST)
        {
            List<MotivoDesoneracaoEnum> motivos = null;

            foreach (var cst in CST ?? new List<int>())
            {
                if (!MotivosPorCST.TryGetValue(cst % 100, out var aceitos))
                    continue;

                motivos = motivos == null ? aceitos.ToList() : motivos.Intersect(aceitos).ToList();
            }

            return motivos ?? new List<MotivoDesoneracaoEnum>();
        }
    }
}
