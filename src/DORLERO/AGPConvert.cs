namespace DORLERO {
	//
	// AGPConvert class
	//
	internal class AGPConvert {
		// constructor
		public AGPConvert() {}

	} // end of class AGPConvert

} // end of namespace
