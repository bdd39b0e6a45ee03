var tsvr=0;
if(tsvr==0){
 tsvrJs='http://img_v1.dm08.com/img_v1/fdc_130611b.js';}
if(tsvr==1){
 tsvrJs='http://comic.xxbh.net/js/svr1.js';}
