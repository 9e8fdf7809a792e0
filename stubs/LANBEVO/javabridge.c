/* Stand-in for the native map view plugin "javabridge" that LANBEVOView.cs imports: each export hands its call to the
   managed stand-in LanbevoPlugin (LanbevoPlugin.cs), which registers its functions here through JavabridgeSet. */
typedef struct { double lat, lng, zoom; float bearing; } CameraPosition;

static void *fn_[18];

void JavabridgeSet(int index, void *function) { fn_[index] = function; }

void *GetRenderEventFunc(void) { return ((void *(*)(void))fn_[0])(); }
int GetOffscreenTexture(void) { return ((int (*)(void))fn_[1])(); }
void RequetChangeInitializeState(const char *name, int width, int height, double lat, double lng, float zoom) { ((void (*)(const char *, int, int, double, double, float))fn_[2])(name, width, height, lat, lng, zoom); }
void RequetChangeRenderState(void) { ((void (*)(void))fn_[3])(); }
void RequetNoneState(void) { ((void (*)(void))fn_[4])(); }
void RequestDestroyState(void) { ((void (*)(void))fn_[5])(); }
void LANBEVONewLatLng(double lat, double lng) { ((void (*)(double, double))fn_[6])(lat, lng); }
void LANBEVOScrollBy(float x, float y) { ((void (*)(float, float))fn_[7])(x, y); }
void LANBEVOBearing(float degree) { ((void (*)(float))fn_[8])(degree); }
void LANBEVOZoomBy(double delta) { ((void (*)(double))fn_[9])(delta); }
void LANBEVOZoomTo(double value) { ((void (*)(double))fn_[10])(value); }
float LANBEVORetinaScale(void) { return ((float (*)(void))fn_[11])(); }
double LANBEVOGetZoom(void) { return ((double (*)(void))fn_[12])(); }
void LANBEVOSetCameraPosition(double lat, double lng, double zoom, float bearing) { ((void (*)(double, double, double, float))fn_[13])(lat, lng, zoom, bearing); }
CameraPosition LANBEVOGetCameraPosition(void) { CameraPosition p; ((void (*)(CameraPosition *))fn_[14])(&p); return p; }
void LANBEVOLocation2Screen(void *dst, void *src, int num) { ((void (*)(void *, void *, int))fn_[15])(dst, src, num); }
void LANBEVOScreen2Location(void *dst, void *src, int num) { ((void (*)(void *, void *, int))fn_[16])(dst, src, num); }
void LANBEVOClampZoom(double min, double max) { ((void (*)(double, double))fn_[17])(min, max); }
int LANBEVOIsRenderComplete(void) { return 1; }
