/*
 * Plain data carrier with public fields only and no behaviour. It gathers vehicle data (chassis,
 * model, colour, plate, years, dates) and customer and contact data, plus delivery-scheduling
 * settings, into one flat object. Nullable types such as DateTime? and int? let a missing database
 * value stay null, while the non-nullable fields always hold a value.
 */
using System;

namespace MelveLin.Fabrica.Chrysler.Model
{
    public class AuxiliarModel
    {
        public string ValVeiculoCR;
        /// <summary>
        /// Nullable, unlike UtilizaPrecoPacote just below, so a null here is distinct from any
        /// character value.
        /// </summary>
        public char? UtilizaPrecoEdicao;
        public char UtilizaPrecoPacote;
        public string Chassi;
        public string Modelo;
        public string VersaoRenault;
        public DateTime? DtaVenda;
        public string Cor;
        public DateTime DtaFatFabrica;
        public string Opcionais;
        public DateTime? DtaFimReserva;
        public string NovoUsado;
        public DateTime DtaEntrada;
        public string Situacao;
        public string Placa;
        public int AnoFabricacao;
        public int AnoModelo;
        public string DesFamilia;
        public string DesCor;
        public string NomeMarca;
        public string DesCombustivel;
        public string DesModelo;
        public string NumeroDN;
        public DateTime? DtaEntregaReal;
        public string Observacao;
        public string Veiculo;
        public int Cliente;
        public long Contato;
        public string Tipo;
        public string CpfCgc;
        public string Sexo;
        public DateTime? DtaNascimento;
        public int? EstadoCivil;
        public int? DDDComercial;
        public long? TelefoneComercial;
        public string InscricaoMunicipal;
        public DateTime? DtaFundacao;
        public int? PrazoEntregaVeiculo;
        public int? QtdEntregaDia;
        public int? ListaPadraoEntrega;
        /// <summary>
        /// These four nullable flags sit beside the delivery-scheduling fields and can each be left
        /// unset independently.
        /// </summary>
        public char? AgendaAutoNovoUsado;
        public char? AgendaAutoVendaDireta;
        public char? AgendaAutoFrotista;
        public char? AgendaAutoNormal;
        public string TipoVenda;
        public int Usuario;
        public string Entrega;
        public DateTime? DtaEntregaPrevista;
        public int NroVeiculos;
        public int EmpresaUsuario;
        public int RevendaUsuario;
    }
}
