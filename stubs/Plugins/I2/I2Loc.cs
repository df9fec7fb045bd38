// Stands in for the I2 Localization plugin: only its namespace is named by the game (Logo.cs).
namespace I2.Loc { }
