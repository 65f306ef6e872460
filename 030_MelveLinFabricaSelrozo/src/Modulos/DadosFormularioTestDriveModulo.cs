/*
 * Builds the data for a printed test-drive form. Get reads one customer's licence, vehicle, plate
 * and colour by joining the customer, test-drive booking, follow-up, vehicle, model and colour
 * tables, and maps the result through the shared connection. GetDadosRelatorio needs no database
 * to start: it fills every form field with an underscore blank, then overwrites fields with values
 * from the filter. It queries the vehicle tables only when a chassis is given. The brand comes
 * from the company/dealer pair, from the vehicle row, or from a fixed fallback when neither a
 * filter nor ids are supplied.
 */
using System;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Geral.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosFormularioTestDriveModulo
    {
        /// <summary>
        /// Because every join is inner, a customer yields a row only when the booking's chassis has
        /// a follow-up record, a vehicle, a model and a colour.
        /// </summary>
        public DadosTestDriveModel Get(int empresa, int revenda, int cliente)
        {
            string SQL = @"
                         select
	                        FC.NOME as cliente,
	                        FPF.CARTEIRA_HABILITACAO as habilitacao,
	                        FPF.CARTEIRA_HABILITACAO_VALIDADE as habilitacaovalidade,
	                        VM.DES_MODELO as veiculo,
	                        OFS.PLACA as placa,
	                        VC.DES_COR as corexterna
                        from FAT_CLIENTE FC
	                        inner join FAT_PESSOA_FISICA FPF on FC.CLIENTE  = FPF.CLIENTE
	                        inner join VEI_AGENDA_TESTDRIVE VAT on FPF.CLIENTE = VAT.CLIENTE
	                        inner join OFI_FICHA_SEGUIMENTO OFS on VAT.CHASSI  = OFS.CHASSI
	                        inner join VEI_VEICULO VV on OFS.CHASSI  = VV.CHASSI
	                        inner join VEI_MODELO VM on VV.EMPRESA  = VM.EMPRESA
                                                    AND VV.MODELO   = VM.MODELO
	                        inner join VEI_COR VC on vv.COR = vc.COR
                     ";

            // The three ids are ints, so interpolation writes plain numeric literals into the
            // filter on the booking table.
            SQL += $" where VAT.EMPRESA = {empresa} and VAT.REVENDA = {revenda} and VAT.CLIENTE = {cliente} ";
            // The newest appointment comes first, so when a customer has several test drives the
            // latest one leads the result.
            SQL += @" order by VAT.DTA_AGENDAMENTO desc ";


            return Conexao.GetInstance().Obter<DadosTestDriveModel>(SQL);
        }

        /// <summary>
        /// The optional ids are read only when Filtros is null. A supplied filter is used as it is,
        /// and its own Empresa and Revenda decide the brand lookup.
        /// </summary>
        public RelatorioTestDriveModel GetDadosRelatorio(RelatorioTestDriveFiltroModel Filtros, int Empresa = 0, int Revenda =0)
        {
            RelatorioTestDriveModel relatorio = new RelatorioTestDriveModel();


            if (Filtros == null)
            {
                Filtros = new RelatorioTestDriveFiltroModel();

                if (Empresa > 0 && Revenda > 0)
                {
                    Filtros.Empresa = Empresa;
                    Filtros.Revenda = Revenda;
                }
                else
                {
                    // With no filter and no complete id pair, the brand falls back to this fixed
                    // value. The chassis lookup later replaces the brand only when Marca is still
                    // empty, so this value survives it.
                    relatorio.Marca = "TOYO";
                }
            }


            //Setar todos os valores para os derrair o descrição/cabeçalho da imagem do formulário;
            relatorio.Ficha = "___________";
            // Each field keeps its blank line for hand filling unless the filter or the vehicle
            // row supplies a value.
            relatorio.NomeCliente = "____________________________________";
            relatorio.CarteiraHabilitacao = "____________________________________";
            relatorio.CarteiraHabilitacaoValidade = "___/___/____";
            relatorio.Modelo = "____________________________________";
            relatorio.CorExterna = "____________________________________";
            relatorio.Placa = "____________________________________";

            if (Filtros.Empresa > 0 && Filtros.Revenda > 0)
            {
                relatorio.Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca((int)Filtros.Empresa, (int)Filtros.Revenda);
            }

            //Preencher informações conforme os Dados passados no filtro

            if (Filtros.Ficha > 0)
            {
                relatorio.Ficha = $"{Filtros.Ficha}";
            }

            if (!String.IsNullOrEmpty(Filtros.NomeCliente))
            {
                relatorio.NomeCliente = Filtros.NomeCliente;
            }

            if (!String.IsNullOrEmpty(Filtros.CarteiraHabilitacao))
            {
                relatorio.CarteiraHabilitacao = Filtros.CarteiraHabilitacao;
            }

            if (Filtros.CarteiraHabilitacaoValidade != null)
            {
                // Day, month and year are joined without zero padding, so a one-digit day or month
                // prints as one digit instead of filling the ___/___/____ pattern.
                relatorio.CarteiraHabilitacaoValidade = $"{Filtros.CarteiraHabilitacaoValidade.Value.Day}/{Filtros.CarteiraHabilitacaoValidade.Value.Month}/{Filtros.CarteiraHabilitacaoValidade.Value.Year}";
            }

            if (!String.IsNullOrEmpty(Filtros.ChassiTestDrive))
            {
                // Single quotes in the chassis are doubled so the value stays one SQL string
                // literal. EMPRESA and REVENDA are selected as brand fallbacks.
                string SQL = @"select VM.DES_MODELO, VC.DES_COR, OFS.PLACA, OFS.EMPRESA, OFS.REVENDA
                                  from VEI_VEICULO VV
                                 inner join VEI_MODELO VM on (VV.EMPRESA = VM.EMPRESA AND VV.MODELO = VM.MODELO)
                                 inner join OFI_FICHA_SEGUIMENTO OFS on (VV.CHASSI = OFS.CHASSI)
                                 inner join VEI_COR VC on (vv.COR = vc.COR)
                                 where VV.chassi = '" + Filtros.ChassiTestDrive.Replace("'", "''") + "'";

                DataSet dtModeloVeiculo = Conexao.GetInstance().GetData(SQL);

                // Only the first row is read. When there is no row, model, colour and plate keep
                // their blanks.
                if (dtModeloVeiculo.Tables[0].Rows.Count > 0)
                {
                    relatorio.Modelo = dtModeloVeiculo.Tables[0].Rows[0]["DES_MODELO"].ToString();
                    relatorio.CorExterna = dtModeloVeiculo.Tables[0].Rows[0]["DES_COR"].ToString();
                    relatorio.Placa = dtModeloVeiculo.Tables[0].Rows[0]["PLACA"].ToString();

                    if (String.IsNullOrEmpty(relatorio.Marca))
                    {
                        // Each id falls back on its own. A filter with Empresa but without Revenda
                        // takes Revenda from the vehicle row.
                        relatorio.Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(Filtros.Empresa ?? dtModeloVeiculo.Tables[0].Rows[0]["EMPRESA"].ToString().ToInt(), Filtros.Revenda ?? dtModeloVeiculo.Tables[0].Rows[0]["REVENDA"].ToString().ToInt());
                    }

                    // A null column reads back through ToString as an empty string, so these
                    // checks restore the blank instead of printing nothing.
                    if (string.IsNullOrEmpty(relatorio.Modelo))
                    {
                        relatorio.Modelo = "____________________________________";
                    }

                    if (string.IsNullOrEmpty(relatorio.CorExterna))
                    {
                        relatorio.CorExterna = "____________________________________";
                    }

                    if (string.IsNullOrEmpty(relatorio.Placa))
                    {
                        relatorio.Placa = "____________________________________";
                    }
                }
            }
            

            return relatorio;
        }
    }
}
