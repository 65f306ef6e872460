/*
 * Maintains the revision-service catalogue in OFI_REVISAO_SERVICO and builds SelRegistro lookup
 * objects over it. It supports listing, inserting under a generated key, updating, deleting and an
 * existence check. Most database calls go through the Conexao singleton; BuscaDescricaoTipoRevisao
 * alone uses the inherited DbContext, so it is the only method here that accepts a transaction.
 * Per-branch checks read a flag from HON_PARAMETRO and compare the branch's brand through
 * GerRevendaModulo. The option list for the code input and the LANRERIA revision list are both
 * built in memory and never read from the database.
 */
using System.Data;
using System.Data.Common;

using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiRevisaoServicoModulo : BaseModulo
    {
        /// <summary>
        /// Holds the last DataSet read by GetUtilizaLorneren or PostRevisao, so it is overwritten by
        /// each of those calls.
        /// </summary>
        public DataSet dataSet { get; private set; }

        public int Empresa { get; set; }

        public OfiRevisaoServicoModulo()
        {

        }

        public OfiRevisaoServicoModulo(int empresa)
        {
            this.Empresa = empresa;
        }

        /// <summary>
        /// Passes dbContext to BaseModulo. Of the methods below, only BuscaDescricaoTipoRevisao
        /// goes through it; the rest call Conexao.GetInstance().
        /// </summary>
        public OfiRevisaoServicoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every catalogue row ordered by key, with each column aliased onto the model
        /// property of the same name.
        /// </summary>
        public OfiRevisaoServicoModel[] GetRevisao()
        {
            string sql = @"select   TIPO_REVISAO_SERVICO as TipoRevisaoServico,
                                    DES_REVISAO_SERVICO as DesRevisaoServico,
                                    EXIBIR_PERFORMACE_AGENDAMENTOS as ExibirPerformaceAgendamentos,
                                    CODIGO_MYHONDA as CodigoMyhonda,
                                    TIPO_SERVICO as TipoServico,
                                    CONSIDERA_CLASSIFICAO_VEICULO as ConsideraClassificaoVeiculo,
                                    REVISAO_LANRERIA as RevisaoLANRERIA,
                                    ENVIO_SMS_AUTOMATICO as EnvioSMSAutomatico
                                    from OFI_REVISAO_SERVICO order by TIPO_REVISAO_SERVICO";

            return Conexao.GetInstance().ObterLista<OfiRevisaoServicoModel>(sql).ToArray();
        }

        /// <summary>
        /// Reads the flag column for the empresa and revenda pair and stores the result in dataSet.
        /// It returns true when the value, upper-cased, contains an S anywhere. So "s", "S" or
        /// "SIM" give true, while "N", an empty or null value, or a missing row give false.
        /// </summary>
        public bool GetUtilizaLorneren(int empresa, int revenda)
        {
            string sql = @"select UTILIZA_MYHONDA from HON_PARAMETRO where EMPRESA = " + empresa + " and REVENDA = " + revenda;

            dataSet = Conexao.GetInstance().GetData(sql);            
            if (dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }

            if (dataSet.Tables[0].Rows[0]["UTILIZA_MYHONDA"].ToString().ToUpper().Contains('S'))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns a fixed list of 59 display strings, each beginning with its numeric code. The
        /// (4W) group uses codes 1–22 plus 999, the (2W) group 201–225 plus 999, and the (PF) group
        /// 601–610, so 999 appears twice. The code is the text before the first dot; entries 201 to
        /// 209 have a space between the code and the dot.
        /// </summary>
        public List<string> GetInputCodigoMyLorneren()
        {
            var retorno = new List<string>();

            retorno.Add("1. 10.000 (4W)");
            retorno.Add("2. 20.000 (4W)");
            retorno.Add("3. 10.000 Gratuita (4W)");
            retorno.Add("4. 20.000 Gratuita (4W)");
            retorno.Add("5. 30.000 (4W)");
            retorno.Add("6. 40.000 (4W)");
            retorno.Add("7. 50.000 (4W)");
            retorno.Add("8. 60.000 (4W)");
            retorno.Add("9. 70.000 (4W)");
            retorno.Add("10. 80.000 (4W)");
            retorno.Add("11. 90.000 (4W)");
            retorno.Add("12. 100.000 (4W)");
            retorno.Add("13. 110.000 (4W)");
            retorno.Add("14. 120.000 (4W)");
            retorno.Add("15. 130.000 (4W)");
            retorno.Add("16. 140.000 (4W)");
            retorno.Add("17. 150.000 (4W)");
            retorno.Add("18. 160.000 (4W)");
            retorno.Add("19. 170.000 (4W)");
            retorno.Add("20. 180.000 (4W)");
            retorno.Add("21. 190.000 (4W)");
            retorno.Add("22. 200.000 (4W)");
            retorno.Add("999. Outra (4W)");
            retorno.Add("201 . 1.000 Gratuita (2W)");
            retorno.Add("202 . 3.000 Gratuita (2W)");
            retorno.Add("203 . 4.000 Gratuita (2W)");
            retorno.Add("204 . 6.000 Gratuita (2W)");
            retorno.Add("205 . 1.000 (2W)");
            retorno.Add("206 . 3.000 (2W)");
            retorno.Add("207 . 4.000 (2W)");
            retorno.Add("208 . 6.000 (2W)");
            retorno.Add("209 . 8.000 (2W)");
            retorno.Add("210. 9.000 (2W)");
            retorno.Add("211. 12.000 (2W)");
            retorno.Add("212. 15.000 (2W)");
            retorno.Add("213. 16.000 (2W)");
            retorno.Add("214. 18.000 (2W)");
            retorno.Add("215. 20.000 (2W)");
            retorno.Add("216. 21.000 (2W)");
            retorno.Add("217. 24.000 (2W)");
            retorno.Add("218. 27.000 (2W)");
            retorno.Add("219. 28.000 (2W)");
            retorno.Add("220. 30.000 (2W)");
            retorno.Add("221. 32.000 (2W)");
            retorno.Add("222. 36.000 (2W)");
            retorno.Add("223. 42.000 (2W)");
            retorno.Add("224. 48.000 (2W)");
            retorno.Add("225. 54.000 (2W)");
            retorno.Add("999. Outras (2W)");
            retorno.Add("601. A cada 03 meses ou 25 horas (PF)");
            retorno.Add("602. A cada 03 meses ou 50 horas (PF)");
            retorno.Add("603. A cada 06 meses ou 100 horas (PF)");
            retorno.Add("604. A cada 06 meses ou 50 horas (PF)");
            retorno.Add("605. A cada 12 meses ou 100 horas (PF)");
            retorno.Add("606. A cada 12 meses ou 300 horas (PF)");
            retorno.Add("607. A cada 24 meses ou 300 horas (PF)");
            retorno.Add("608. A cada 24 meses ou 500 horas (PF)");
            retorno.Add("609. No primeiro mês ou 10 horas (PF)");
            retorno.Add("610. No primeiro mês ou 20 horas (PF)");

            return retorno;
        }

        /// <summary>
        /// True only when the branch brand is exactly RALRETOR, CHRY or JEEP; the comparison is
        /// case-sensitive.
        /// </summary>
        public bool VerificaRevisaoLANRERIA(int Empresa, int Revenda)
        {
            // The parameters shadow the Empresa property, so the brand comes from the pair passed
            // in and the instance's own Empresa plays no part.
            GerRevendaModulo moduloRevenda = new GerRevendaModulo(Empresa, Revenda);
            return (moduloRevenda.Marca == "RALRETOR" || moduloRevenda.Marca == "CHRY" || moduloRevenda.Marca == "JEEP");
        }

        /// <summary>
        /// Returns an empty list when VerificaRevisaoLANRERIA is false. Otherwise it returns 27
        /// entries in a fixed order: an all-null entry, mechanical revisions 1 to 20, yearly
        /// revisions 101 to 105, and 999 for others.
        /// </summary>
        public List<ListaRevisoes> ListaRevisoesLANRERIA(int Empresa, int Revenda)
        {
            List<ListaRevisoes> retorno = new List<ListaRevisoes>();

            if (!VerificaRevisaoLANRERIA(Empresa, Revenda))
            {
                return retorno;
            }

            // The first entry has both fields set to null, so callers receive a null identifier
            // and description at index 0.
            ListaRevisoes revisao = new ListaRevisoes();
            revisao.Identificador = null;
            revisao.Descricao = null;

            retorno.Add(revisao);

            // Each entry gets a new object because the list holds references; reusing one object
            // would make every slot show the last values assigned.
            revisao = new ListaRevisoes();
            revisao.Identificador = 1;
            revisao.Descricao = "1ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 2;
            revisao.Descricao = "2ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 3;
            revisao.Descricao = "3ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 4;
            revisao.Descricao = "4ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 5;
            revisao.Descricao = "5ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 6;
            revisao.Descricao = "6ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 7;
            revisao.Descricao = "7ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 8;
            revisao.Descricao = "8ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 9;
            revisao.Descricao = "9ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 10;
            revisao.Descricao = "10ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 11;
            revisao.Descricao = "11ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 12;
            revisao.Descricao = "12ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 13;
            revisao.Descricao = "13ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 14;
            revisao.Descricao = "14ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 15;
            revisao.Descricao = "15ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 16;
            revisao.Descricao = "16ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 17;
            revisao.Descricao = "17ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 18;
            revisao.Descricao = "18ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 19;
            revisao.Descricao = "19ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 20;
            revisao.Descricao = "20ª Revisão Mecânica";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 101;
            revisao.Descricao = "Revisão 1º Ano";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 102;
            revisao.Descricao = "Revisão 2º Ano";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 103;
            revisao.Descricao = "Revisão 3º Ano";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 104;
            revisao.Descricao = "Revisão 4º Ano";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 105;
            revisao.Descricao = "Revisão 5º Ano";

            retorno.Add(revisao);

            revisao = new ListaRevisoes();
            revisao.Identificador = 999;
            revisao.Descricao = "Revisão Outras";

            retorno.Add(revisao);

            return retorno;
        }

        /// <summary>
        /// Computes the next key as max + 1, or 1 for an empty table, and reads it into dataSet. It
        /// then overwrites revisao.TipoRevisaoServico before inserting, so the caller's model
        /// carries the assigned key. With existing keys 1, 2 and 5, the new key is 6.
        /// </summary>
        public void PostRevisao(OfiRevisaoServicoModel revisao)
        {
            string sql = @"select coalesce(max(TIPO_REVISAO_SERVICO),0) + 1 from OFI_REVISAO_SERVICO";

            dataSet = Conexao.GetInstance().GetData(sql);

            // The aggregate query always returns exactly one row, so Rows[0][0] always holds the
            // computed key.
            revisao.TipoRevisaoServico = System.Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

            sql = @"insert into OFI_REVISAO_SERVICO
                            (TIPO_REVISAO_SERVICO, DES_REVISAO_SERVICO, EXIBIR_PERFORMACE_AGENDAMENTOS, CODIGO_MYHONDA, TIPO_SERVICO, CONSIDERA_CLASSIFICAO_VEICULO, REVISAO_LANRERIA, ENVIO_SMS_AUTOMATICO) values 
                            (:TipoRevisaoServico, :DesRevisaoServico, :ExibirPerformaceAgendamentos, :CodigoMyhonda, :TipoServico, :ConsideraClassificaoVeiculo, :RevisaoLANRERIA, :EnvioSMSAutomatico)";

            Conexao.GetInstance().Execute(sql, revisao);
        }

        /// <summary>
        /// Deletes the catalogue row whose key equals tipoRevisaoServico.
        /// </summary>
        public void DeleteRevisao(int tipoRevisaoServico)
        {
            string sql = "delete from OFI_REVISAO_SERVICO where TIPO_REVISAO_SERVICO = " + tipoRevisaoServico;

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Rewrites every non-key column of the row whose key is revisao.TipoRevisaoServico. The
        /// key cannot be changed through this method.
        /// </summary>
        public void PutRevisao(OfiRevisaoServicoModel revisao)
        {
            string sql = @"update OFI_REVISAO_SERVICO set
                                    DES_REVISAO_SERVICO = :DesRevisaoServico,
                                    EXIBIR_PERFORMACE_AGENDAMENTOS = :ExibirPerformaceAgendamentos,
                                    CODIGO_MYHONDA = :CodigoMyhonda,
                                    TIPO_SERVICO = :TipoServico,
                                    CONSIDERA_CLASSIFICAO_VEICULO = :ConsideraClassificaoVeiculo,
                                    REVISAO_LANRERIA = :RevisaoLANRERIA,
                                    ENVIO_SMS_AUTOMATICO = :EnvioSMSAutomatico
                                    where TIPO_REVISAO_SERVICO = :TipoRevisaoServico";

            Conexao.GetInstance().Execute(sql, revisao);
        }

        /// <summary>
        /// Reports whether Obter returns a non-null model for the key. The selected columns matter
        /// only for mapping, since only that null check is used.
        /// </summary>
        public bool VerificaBanco(int tipoRevisao)
        {
            string sql = @"select   DES_REVISAO_SERVICO as DesRevisaoServico,
                                    EXIBIR_PERFORMACE_AGENDAMENTOS as ExibirPerformaceAgendamentos,
                                    CODIGO_MYHONDA as CodigoMyhonda,
                                    TIPO_SERVICO as TipoServico,
                                    CONSIDERA_CLASSIFICAO_VEICULO as ConsideraClassificaoVeiculo
                                    from OFI_REVISAO_SERVICO where TIPO_REVISAO_SERVICO = " + tipoRevisao;

            return Conexao.GetInstance().Obter<OfiRevisaoServicoModel>(sql) != null;
        }

        /// <summary>
        /// Configures a single-choice lookup over the service types of pFiltro.Empresa without
        /// running it. A null INATIVO counts as active through coalesce. The key is numeric because
        /// fChaveTipoString is false, fields are separated by "." and records by ",", and previous
        /// selections are copied over from pFiltro.
        /// </summary>
        public SelRegistro SelRegistroRevisao(OfiRevisaoServicoSelRegistro pFiltro)
        {
            SelRegistro registro = new SelRegistro();

            registro.fChaveTipoString = false;
            registro.fCampoChave = "Tipo Serviço";
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.Colunas = new string[] { "Tipo Serviço", "Descrição" };
            registro.fCommandText =
                "SELECT distinct TIPO_SERVICO, DES_TIPO_SERVICO from OFI_TIPO_SERVICO where coalesce(INATIVO, 'N') = 'N' and EMPRESA = " + pFiltro.Empresa + " order by TIPO_SERVICO";

            registro.fIndice = 0;
            registro.fMultiplaEscolha = false;
            registro.fSelecionados = pFiltro.Selecionados;
            return registro;
        }

        /// <summary>
        /// Returns the description for key iTR, read through DbContext inside the given transaction
        /// when one is passed.
        /// </summary>
        public string BuscaDescricaoTipoRevisao(int iTR, IDbTransaction transaction = null)
        {
            string sql = @"select DES_REVISAO_SERVICO  from OFI_REVISAO_SERVICO  where TIPO_REVISAO_SERVICO = :iTR";

            return DbContext.ObterScalar<string>(sql, new { iTR }, transaction);
        }

        /// <summary>
        /// Lists every catalogue row ordered by description. Unlike SelRegistroRevisao, it sets a
        /// description field, honours multiplaEscolha and calls execute() on the registro before
        /// returning it.
        /// </summary>
        public static SelRegistro SelRegistroRevisaoServico(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro registro = new SelRegistro();

            registro.fIndice = 0;
            registro.fChaveTipoString = false;
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.fCampoChave = "Tipo";
            registro.fCampoDescricao = "Descrição";

            registro.fCommandText =
                @"   SELECT
                                        TIPO_REVISAO_SERVICO TipoRevisaoServico,
                                        DES_REVISAO_SERVICO DesRevisaoServico
                                    FROM
                                        OFI_REVISAO_SERVICO
                                    ORDER BY
                                        DES_REVISAO_SERVICO";

            registro.Colunas = new string[] { "Tipo", "Descrição" };
            registro.fMultiplaEscolha = multiplaEscolha;
            registro.fSelecionados = pFiltro.Selecionados;
            registro.execute();
            return registro;
        }
    }
}
