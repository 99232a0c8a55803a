/*
 * Gives shell item description IDs, such as drive, folder, file and network kinds, an Italian
 * display name each through EnumString, so one value can be both compared and shown.
 */
namespace ValroVex.OS {

	internal enum ShellItemDescID : uint {
		/// <summary>
		/// Members are not listed in numeric order, so code must go by value, not position; the 22
		/// values cover 0 to 21 with no gaps and no duplicates.
		/// </summary>
		[EnumString("Desktop")]Desktop = 0,
		[EnumString("Periferica audio")]ComputerAudio = 19,
		[EnumString("Lettore CD-ROM")]ComputerCDROM = 10,
		[EnumString("Lettore Floppy 3\"1/2")]ComputerDrive35 = 5,
		[EnumString("Lettore Floppy 5\"1/4")]ComputerDrive525 = 6,
		[EnumString("Disco Fisso")]ComputerFixed = 8,
		[EnumString("Periferica di acquisizione")]ComputerImaging = 18,
		[EnumString("Disco di Rete")]ComputerNetDrive = 9,
		[EnumString("Altra periferica di sistema")]ComputerOther = 12,
		[EnumString("RAM Disk")]ComputerRAMDisk = 11,
		[EnumString("Disco Rimovibile")]ComputerRemovable = 7,
		[EnumString("Documenti Condivisi")]ComputerSharedDocs = 20,
		[EnumString("Cartella")]FSDirectory = 3,
		[EnumString("File")]FSFile = 2,
		[EnumString("Altro elemento di sistema")]FSOther = 4,
		[EnumString("Periferica portatile")]MobileDevice = 21,
		[EnumString("Dominio di Rete")]NetDomain = 13,
		[EnumString("Altra risorsa di rete")]NetOther = 17,
		[EnumString("Rete")]NetRestOfNet = 16,
		[EnumString("Server di Rete")]NetServer = 14,
		[EnumString("Condivisione di Rete")]NetShare = 15,
		[EnumString("Root Item")]RootRegItem = 1
	}
}
